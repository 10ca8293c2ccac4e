using System.Collections.Generic;

namespace Perception.Driver.Base
{
    /// <summary>
    /// Splits a block where its time runs backwards (a device clock that was set back), so that
    /// each part the host gets has increasing times.
    /// </summary>
    public static class TimeJumpHandler
    {
        public static T[] CheckForTimeJumpsWithinBlock<T>(T block) where T : DataBlock
        {
            double[] times = block.TimeStamps;
            if (times == null || times.Length == 0 || block.Data == null)
                return new[] { block };
            var parts = new List<T>();
            int first = 0;
            for (int i = 1; i <= times.Length; i++)
            {
                if (i < times.Length && times[i] >= times[i - 1])
                    continue;
                parts.Add(first == 0 && i == times.Length ? block : (T)block.Part(first, i - first));
                first = i;
            }
            return parts.ToArray();
        }
    }
}
