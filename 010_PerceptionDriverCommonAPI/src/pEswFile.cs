/*
 * Copies one named stream out of an NSS structured storage file into an ordinary file. It opens
 * the storage, then the stream, and returns false without creating the target file if either
 * cannot be opened.
 */
using System;
using System.IO;

namespace Perception.Driver.CommonAPI
{
	internal class pEswFile
	{
		private String m_strFileName;

		public pEswFile(string fileName)
		{
			m_strFileName = fileName;
		}

		internal bool ExtractToFile(String element, String fileName)
		{
			NSS.INSSStorage storage;
			NSS.NSSFiles interfaceFiles = new NSS.NSSFiles();
			interfaceFiles.OpenStorage(m_strFileName, NSS.nssFlags.nssOPEN_EXISTING, out storage);
			if (storage == null)
			{
				return false;
			}

			NSS.INSSStream interfaceStream;
			storage.OpenStream(element, NSS.nssFlags.nssOPEN_EXISTING, out interfaceStream);
			if (interfaceStream == null)
			{
				return false;
			}

			FileStream fs;
			String elemName = null;
			long cb = 0;
			long csize = 0;

			NSS.nssFlags flags = default(NSS.nssFlags);

			// File.Create overwrites any existing target file.
			fs = File.Create(fileName);

			// GetInfo supplies the stream length in cb; the whole stream is then read in one call,
			// and only the bytes actually read are written.
			interfaceStream.GetInfo(ref elemName, ref flags, ref cb, ref csize);
			Byte[] ab = new Byte[cb];
			int read;
			interfaceStream.Read(ab, (int)cb, out read);
			fs.Write(ab, 0, read);
			ab = null;
			fs.Close();

			return true;
		}
	}
}
