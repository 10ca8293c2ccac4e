// Part of the Windows API stand-in: setupapi's version-string conversion, done in .NET.
namespace Perception.Win32.Extensions
{
    public static class SetupDI
    {
        /// <summary>
        /// "a.b.c.d" to a long that orders versions: a, b, c and d (each 0 to 65535) in 16 bits each from
        /// the top; missing or non-numeric parts count as 0, text after a part's digits is ignored.
        /// </summary>
        public static long SetupDiVersionStringToLong(string version)
        {
            long result = 0;
            string[] parts = (version ?? string.Empty).Split('.');
            for (int i = 0; i < 4; i++)
            {
                long part = 0;
                if (i < parts.Length)
                {
                    string text = parts[i].Trim();
                    for (int c = 0; c < text.Length && char.IsDigit(text[c]) && part <= 0xFFFF; c++)
                        part = part * 10 + (text[c] - '0');
                }
                result = (result << 16) | (part > 0xFFFF ? 0xFFFF : part);
            }
            return result;
        }
    }
}
