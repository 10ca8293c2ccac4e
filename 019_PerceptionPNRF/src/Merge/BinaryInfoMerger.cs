/*
 * Merges fixed-format binary element streams from several source Administration storages into one
 * target storage. The caller calls Concatenate once per source, and every call writes into a
 * stream of the same name in the target. Each call copies the source stream's flags and
 * properties, then reads one element at a time through the subclass's ReadBytes and writes each
 * element it has not seen yet. The sorted set lasts for the lifetime of the merger, so an element
 * that equals, by CompareTo, one from an earlier source is dropped. VariableSizeMerger reads
 * elements that carry their own length prefix.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Perception.NSS;
using Perception.NSS.Helper;

namespace Perception.PNRF.Merge
{
	/// <summary>
	/// Used to merge Linearization, TriggerInfo and Vnorms streams.
	/// To achieve this the streams are copied into the Admin storage.
	/// </summary>
	abstract class BinaryInfoMerger<T> where T : MergableElement, new()
	{
		abstract internal string StreamName { get; }
		NSSStorageHelper _storage;
		/// <summary>
		/// Holds every element written so far, across all sources; equality means CompareTo returns
		/// zero, so the element type decides what counts as a duplicate.
		/// </summary>
		SortedSet<T> _list = new SortedSet<T>();
		public BinaryInfoMerger(NSSStorageHelper adminStorage)
		{
			_storage = adminStorage;
		}
		internal void Concatenate(NSSStorageHelper srcAdmin)
		{
			INSSStream src = srcAdmin.OpenStream(StreamName);
			// A source without this stream adds nothing and leaves the target untouched.
			if (src == null) return;
			Concatenate(src);
		}
		internal virtual void Concatenate(INSSStream src)
		{
			nssFlags srcFlags = default(nssFlags); long srcSize = 0;
			string name = null; long unused = 0;
			src.GetInfo(ref name, ref srcFlags, ref srcSize, ref unused);
			// The properties are copied through a fixed 24-byte buffer.
			byte[] srcProps = new byte[24];
			src.GetProperties(out int nrProps, srcProps);
			INSSStream stream = _storage.CreateStream(StreamName, srcFlags);
			stream.SetProperties(nrProps, srcProps);
			long bytesRead = 0; byte[] srcData;
			int wrote = 0;
			// The loop ends when the source size is reached, or when ReadBytes returns null or an
			// empty array to signal the end or a bad length.
			while ((bytesRead < srcSize) && ((srcData = ReadBytes(src)) != null) && (srcData.Length != 0))
			{
				T trigger = new T();
				trigger.Data = srcData;
				if(_list.Contains(trigger) == false)
                {
					// VNorm elements that report themselves invalid are neither recorded nor
					// written.
					if (trigger is PNRFMerge.VNormMerger.VNormElement vNorms && !vNorms.IsValid)
					{
						continue; // Don't store invalid items
					}
					_list.Add(trigger);
					stream.Write(srcData, srcData.Length, ref wrote);
                }
				bytesRead += srcData.LongLength;
			}
		}
		abstract internal byte[] ReadBytes(INSSStream src);
	}
	abstract class VariableSizeMerger<T> : BinaryInfoMerger<T> where T : MergableElement, new()
	{
		public VariableSizeMerger(NSSStorageHelper adminStorage)
			: base(adminStorage)
		{
		}
		internal override byte[] ReadBytes(INSSStream src)
		{
			string name = null; nssFlags flags = default(nssFlags); long streamSize = 0; long modDate = 0;
			src.GetInfo(ref name, ref flags, ref streamSize, ref modDate);
			// Seeking zero bytes from the current position only reports where the next element
			// starts.
			src.Seek(0, nssSeekFlags.nssFromCurrent, out long position);
			int size = 0;
			src.Read(ref size);
			// A length that is negative or runs past the end of the stream gives an empty array,
			// which ends the copy loop. For example, with the stream size 200 and the position
			// 180, a length of 32 is rejected.
			if (size < 0 || size > streamSize - position)
				return new byte[0];
			byte[] result = new byte[size];
			if (size > 0)
			{
				// Steps back over the 4-byte length just read, so the returned bytes include the
				// length prefix. A length of 32 at position 100 returns bytes 100 to 131.
				src.Seek(-4, nssSeekFlags.nssFromCurrent, out long tmp);
				src.Read(result, result.Length, out size);
			}
			return result;
		}
	}
}
