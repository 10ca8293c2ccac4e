using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;

namespace Perception.Recording.Loader.UFF58.Tests
{
    /// <summary>Writes universal files of dataset 58 records (CRLF line ends) into a fresh folder.</summary>
    internal static class Uff
    {
        internal static readonly string Folder = Path.Combine(Path.GetTempPath(), "UFF58Tests", Guid.NewGuid().ToString("N"));

        internal static string Write(string name, params byte[][] parts)
        {
            Directory.CreateDirectory(Folder);
            string path = Path.Combine(Folder, name);
            File.WriteAllBytes(path, parts.SelectMany(p => p).ToArray());
            return path;
        }

        internal static byte[] Text(params string[] lines) => Encoding.ASCII.GetBytes(string.Concat(lines.Select(l => l + "\r\n")));

        /// <summary>
        /// Records 1 to 11 of a dataset: "58" (or "58b"), record 7 with precision 2 (single) or 4 (double), the
        /// sample count, even spacing, X0 and step; records 8 and 9 with the axis names and units.
        /// </summary>
        internal static byte[] Header(string marker, string title, string record2, string date, bool single, double[] samples,
            double x0, double step, string yName, string yUnit)
        {
            string axis(string n, string u) => string.Format("{0,26}{1,-20} {2}", "", n, u);
            return Text("    -1", marker, title, record2, date, "NONE", "    1         0    0", "NONE",
                string.Format(CultureInfo.InvariantCulture, "{0,10}{1,10}{2,10}{3,13:E5}{4,13:E5}{5,13:E5}", single ? 2 : 4, samples.Length, 1, x0, step, 0.0),
                axis("Time", "s"), axis(yName, yUnit), axis("NONE", "NONE"), axis("NONE", "NONE"));
        }

        /// <summary>The samples as ASCII fields (6 x 13 single, 4 x 20 double) and the closing "    -1".</summary>
        internal static byte[] AsciiData(bool single, double[] samples, bool closed = true)
        {
            int perLine = single ? 6 : 4;
            var lines = new List<string>();
            for (int i = 0; i < samples.Length; i += perLine)
                lines.Add(string.Concat(samples.Skip(i).Take(perLine).Select(v =>
                    single ? string.Format(CultureInfo.InvariantCulture, "{0,13:E5}", v) : string.Format(CultureInfo.InvariantCulture, "{0,20:E12}", v))));
            if (closed)
                lines.Add("    -1");
            return Text(lines.ToArray());
        }

        /// <summary>The samples as little-endian floats or doubles, then the line end and the closing "    -1".</summary>
        internal static byte[] BinaryData(bool single, double[] samples) =>
            samples.SelectMany(v => single ? BitConverter.GetBytes((float)v) : BitConverter.GetBytes(v)).Concat(Text("", "    -1")).ToArray();
    }
}
