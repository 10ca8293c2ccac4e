using System;
using Perception.Core.Conversion;
using Perception.Core.Diagnostics;
using Perception.HarmonicAnalysis.Data.Interfaces;

namespace Perception.HarmonicAnalysis.Data.Model
{
	// time (double)
	// total size (int64), offset to data, columns, rows, metadata count (all int32)
	// 8 byte metadata: (int64 id) (int64 value/double value)
	internal class HarmonicsData : IHAData
	{
		#region HarmonicsData public static members

		/// <summary>
		/// Shared instance for "no data": every numeric field stays zero and EndTime is fixed at
		/// 0.2.
		/// </summary>
		public static IHAData Empty = new HarmonicsData();

		#endregion HarmonicsData public static members

		#region HarmonicsData private constants

		private const long idFund = 1684960582L;
		private const long idFundamentalFreq = 302332671302L;
		private const long idNSamples = 21326L;
		private const long idNPeriods = 20558L;
		private const long idPitchFundamental = 345282344262L;
		private const long idNFreqComponents = 17998L;

		#endregion HarmonicsData private constants

		#region HarmonicsData private data

		private BufferCast _blob;
		private readonly byte[] _bytes;

		#endregion HarmonicsData private data

		#region HarmonicsData private constants

		/// <summary>
		/// Indexes are in units of the view being read, not bytes: offsetToTime and
		/// offsetToTotalSize index 8-byte views, the rest index the 4-byte int view, so int index 4
		/// is byte 16, just after the int64 total size.
		/// </summary>
		private const int offsetToTime = 0;
		private const int offsetToTotalSize = 1;
		private const int offsetToData = 4;
		private const int offsetToColumns = 5;
		private const int offsetToRows = 6;
		private const int offsetToMetaDataCount = 7;
		/// <summary>
		/// Only used for Empty; leaves _blob null, so RealValues and ImaginaryValues must not read
		/// a blob here and rely on NumberOfFrequencyComponents being zero.
		/// </summary>
		private HarmonicsData()
		{
			this.EndTime = 0.2;
		}
		public HarmonicsData(byte[] blob)
		{
			_blob = new BufferCast(blob);
			_bytes = blob;
			Time = _blob.DoubleBuffer[offsetToTime];
		
			// A size mismatch or misaligned offset is only logged; decoding carries on with the
			// header values as read.
			var totalSize = _blob.LongBuffer[offsetToTotalSize];
			if (totalSize != blob.Length)
			{
				DiagnosticsLogger.LogWarning("Total size doesn't match buffer size");
			}

			var dataOffset = _blob.IntBuffer[offsetToData];

			if (dataOffset % 8 != 0)
			{
				DiagnosticsLogger.LogWarning("Offset to data should be multiple of 8 bytes");
			}

			Columns = _blob.IntBuffer[offsetToColumns];
			Rows = _blob.IntBuffer[offsetToRows];

			var metaDataCount = _blob.IntBuffer[offsetToMetaDataCount];

			for (int i = 0; i < metaDataCount; ++i)
			{
				// Each metadata entry is two 8-byte slots (id, value), starting at dataOffset / 8
				// in the long view; e.g. dataOffset 32 gives entry 1 at long indexes 6 and 7.
				var id = _blob.LongBuffer[(dataOffset / 8) + i * 2];
				var valueAsInt64 = _blob.LongBuffer[(dataOffset / 8) + i * 2 + 1];
				// The same slot is read both as int64 and as double; only the double reading is
				// used, so counts are stored as doubles and truncated by the cast.
				var value = _blob.DoubleBuffer[(dataOffset / 8) + i * 2 + 1];

				// Ids not listed are skipped; a repeated id overwrites the earlier value.
				if (id == idNPeriods)
					NumberOfPeriods = (int)value;
				else if (id == idNFreqComponents)
					NumberOfFrequencyComponents = (int)value;
				else if (id == idNSamples)
					NumberOfSamples = (int)value;
				else if (id == idFundamentalFreq)
					FundamentalFrequency = value;
				else if (id == idPitchFundamental)
					PitchFundamental = value;
			}
			// if Fundamental frequency is greater than zero, compute EndTime  EndTime=Time + nperiods/FundFreq
			if (FundamentalFrequency > 0)
			{
				// Example: 10 periods at 50 Hz gives 0.2 s, so EndTime = Time + 0.2. With no
				// positive frequency, EndTime stays 0.
				var duration = (double)NumberOfPeriods / FundamentalFrequency;
				EndTime = Time + duration;
			}
			// Byte offset of the spectrum, just past the metadata table: dataOffset 32 with 3
			// entries gives 32 + 48 = 80.
			OffsetToData = dataOffset + metaDataCount * 2 * 8;
		}

		/// <summary>
		/// Returns start time (sec) of the waveform.
		/// </summary>
		internal static double GetStartTime(byte[] bytes)
		{
			var totalSize = BitConverter.ToDouble(bytes, offsetToTime * 8);
			var buffer = new BufferCast(bytes);
			return buffer.DoubleBuffer[offsetToTime];
		}
		#endregion HarmonicsData private constants

		#region HarmonicsData private properties

		private int OffsetToData { get; }

		#endregion HarmonicsData private properties

		#region IHAData implementation

		/// <summary>
		/// Number of columns.
		/// </summary>
		internal int Columns { get; }

		/// <summary>
		/// Number of rows.
		/// </summary>
		internal int Rows { get; }

		/// <summary>
		/// Sweep start time.
		/// </summary>
		public double Time { get; }

		/// <summary>
		/// End time.
		/// </summary>
		public double EndTime { get; }

		/// <summary>
		/// Fundamental frequency.
		/// </summary>
		public double FundamentalFrequency { get; }

		/// <summary>
		/// Number of frequency components.
		/// </summary>
		public int NumberOfFrequencyComponents { get; }

		/// <summary>
		/// Number of periods.
		/// </summary>
		public int NumberOfPeriods { get; }

		/// <summary>
		/// Number of samples.
		/// </summary>
		public int NumberOfSamples { get; }

		/// <summary>
		/// Pitch fundamental.
		/// </summary>
		public double PitchFundamental { get; }

		public double[] RealValues
		{
			get
			{
				var realValues = new double[NumberOfFrequencyComponents];
				if (NumberOfFrequencyComponents > 0)
				{
					// Buffer.BlockCopy offsets are in bytes, so OffsetToData is used as a byte
					// offset into the blob.
					Buffer.BlockCopy(_bytes, OffsetToData, realValues, 0, NumberOfFrequencyComponents * 8);
				}

				return realValues;
			}
		}

		public double[] ImaginaryValues
		{
			get
			{
				var imaginaryValues = new double[NumberOfFrequencyComponents];
				if (NumberOfFrequencyComponents > 0)
				{
					// Imaginary parts follow the real parts directly: N doubles later, i.e. N * 8
					// bytes.
					Buffer.BlockCopy(_bytes, OffsetToData + NumberOfFrequencyComponents * 8, imaginaryValues, 0, NumberOfFrequencyComponents * 8);
				}

				return imaginaryValues;
			}
		}

		#endregion IHAData implementation
	}
}
