namespace Perception.Driver.Base
{
    /// <summary>
    /// One setting of a settings block: its value, its conflict state, and the bit that stands for
    /// it in the block's item mask.
    /// </summary>
    public class Setting<T>
    {
        public Setting(int mask, T value)
        {
            Mask = mask;
            Value = value;
        }

        public int Mask { get; private set; }

        public T Value { get; set; }

        public int Conflict { get; set; }

        /// <summary>
        /// The setting's mask bit when the value or the conflict differs from the stored ones, else 0.
        /// </summary>
        public int HasChanged(T value, int conflict)
        {
            return Equals(Value, value) && Conflict == conflict ? 0 : Mask;
        }
    }
}
