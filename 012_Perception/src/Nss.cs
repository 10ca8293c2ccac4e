/*
 * Gives shared access to NSS storage files, keeping one Nss instance per file name in a static
 * dictionary with a holder count. The public open and create methods first try the file directly.
 * If that fails, they take the root and "System" storages from an experiment recording that the
 * recording manager already has open. Regions are sub-storages of "System", and each keeps its
 * data in one stream, whose name gets an "x" suffix when it is written compressed. Reads copy the
 * whole stream into a managed PersistStream, and saves replace the existing stream. Dispose lowers
 * the holder count, and only the last holder flushes and drops the storages.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.IO;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Runtime.InteropServices.ComTypes;
using Perception.NSS;
using RecordingInterface;
using Perception;
using Perception.Common;
using Perception.Sheets;
using Perception.Win32;
using Perception.Interfaces.Attributes;
using NSS = Perception.NSS;

namespace Perception
{
	internal class Nss : IDisposable
	{
		#region Constants

		/// <summary>
		/// Name of the sub-storage under the root that holds every region storage.
		/// </summary>
		private const string STR_STOREROOT = "System";
        /// <summary>
        /// These two extensions override the global compression default for one instance;
        /// UpdateCompressionFromFile compares them case-insensitively.
        /// </summary>
        private const string c_CompressedWorkbenchExtension = ".cVWB";
        private const string c_UncompressedWorkbenchExtension = ".pVWB";

		#endregion

		#region Static Data and Methods

		/// <summary>
		/// Maps a file name to a pair of holder count and shared instance. Names are compared with
		/// the default string comparer, so two spellings of the same path get separate entries.
		/// </summary>
		private static Dictionary<string, GenericPair<int, Nss>> m_dctOpenFiles = new Dictionary<string, GenericPair<int, Nss>>(3);

        /// <summary>
        /// Set only when the last holder has released the instance; earlier Dispose calls only
        /// lower the count.
        /// </summary>
        private bool m_bDisposed;
		//opens a NSS database file
		public static Nss OpenNssFile(string FileName)
		{
			// Exceptions from the direct open are reported and swallowed, so a null result here
			// covers both failure and exception.
			Nss Result = null;
			try
			{
				Result = OpenNssFileInternal(FileName);
			}
			catch (Exception e)
			{
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}

			if (Result == null)
			{
				// Read-only fallback, so an experiment recording that cannot be saved is still
				// accepted here.
				Result = GetNSSFromRecording(FileName, true);
			}
			return Result;
		}

		private static Nss OpenNssFileInternal(string FileName)
		{
			//first we test if the requested file is already open
			bool CreatedNew = false;
			// GetNss registers the name and raises its count, and an empty name gives null with
			// CreatedNew false. Such a null reaches the caller through the early return below.
			Nss Result = GetNss(FileName, out CreatedNew);
			//If the requested file is opened already we return the object
			if (!CreatedNew)
			{
				// An already registered instance is returned as it is, and its count has been
				// raised, so this caller must also Dispose it once.
				return Result;
			}

			//by default we assume that NSS will fail
			bool Success = false;
			try
			{
                //first test if the file exists
                FileInfo fi = new FileInfo(FileName);
                // A missing file returns null, and the finally block then disposes the newly
                // registered instance, which removes its dictionary entry again.
                if (!fi.Exists)
                {
                    Trace.TraceWarning(string.Format(Properties.Resources.IDS_MSG_FILENOTFOUND, FileName));
                    return null;
                }

				//try to open the NSS file
				Result.m_NssFile = new NSSFiles();
                // The root storage comes back through the out parameter, and a null value is
                // treated as failure.
                Result.m_NssFile.OpenStorage(FileName, nssFlags.nssOPEN_EXISTING | nssFlags.USE_MEMORY_MAPS | nssFlags.ALLOW_SIMULT_WRITERS | nssFlags.REQUEST_WRITE_REVOKE, out Result.m_StoreRoot);

				//on a NSS error, release the object and return NULL
				if (Result.m_StoreRoot == null)
				{
					Trace.TraceWarning(String.Format(Properties.Resources.IDS_MSG_INVALIDNSSFILE, FileName));
					return null;
				}

				//try to open the System storage
				Result.m_StoreRoot.OpenStorage(STR_STOREROOT, nssFlags.nssOPEN_EXISTING | nssFlags.USE_MEMORY_MAPS | nssFlags.nssACCESS_READ_ONLY, out Result.m_StoreSystem);

				//on a NSS error, release the object and return NULL
				if (Result.m_StoreSystem == null)
				{
					// The region methods all go through the System storage, so an instance without
					// one is dropped rather than kept half open.
					Trace.TraceWarning(String.Format(Properties.Resources.IDS_MSG_INVALIDNSSFILE, FileName));
					return null;
				}

				//everything is ok, return the object
				Success = true;
				// Success is set before returning, so the finally block keeps the instance
				// registered.
				return Result;
			}
			catch (Exception e)
			{
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
			finally
			{
				// Every path that isn't a success, early returns included, returns null. Disposing
				// here lowers the count to zero, so RemoveNss removes the entry that GetNss
				// created.
				if (!Success)
				{
					if (Result != null)
					{
						Result.Dispose();
					}

					Result = null;
				}
			}

			//any error has lead to this point
			return null;
		}

        /// <summary>
        /// Looks up a recording already opened by the recording manager under the same path. Only
        /// experiment recordings qualify, and a writable request also needs CanSave. The
        /// experiment's root and system storages are then wrapped by CreateFrom, and any exception
        /// gives null.
        /// </summary>
        private static Nss GetNSSFromRecording(string FileName, bool ReadOnly)
        {
            try
            {
                Perception.ILO.Engine.RmOpenRecording rmrec = GlobalManager.Instance.RecordingManager.OpenRecordings.GetItemByPath(FileName);
                if (rmrec == null)
                {
                    return null;
                }

                // A recording interface that is not IRecording becomes null here, and then the
                // experiment cast below also gives null.
                IRecording cfgrec = rmrec.RecordingInterface as IRecording;
                //the recording object can also be the experiment object so we need to check if it's an experiment 
                IExperiment cfgexp = cfgrec as IExperiment;
                if (cfgexp == null)
                {
                    return null;
                }

                if (!ReadOnly && !cfgexp.CanSave)
                {
                    return null;
                }



                //get the "root" and "root\system" storage objects, and pass them to the Nss object

                object oRoot, oSystem;
                cfgexp.GetStorages(out oRoot, out oSystem);

                if (oRoot == null || oSystem == null)
                {
                    return null;
                }

                cfgexp = null;
                rmrec = null;
                // If either object is not an INSSStorage, the as cast gives null and CreateFrom
                // throws InvalidDataException, which the catch block turns into null.
                return CreateFrom(cfgrec, oRoot as INSSStorage, oSystem as INSSStorage);
            }
            catch (Exception e)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
            }

            return null;
        }

        /// <summary>
        /// Wraps storages owned by a recording instead of opening a file, and registers them under
        /// the recording's file name. A later OpenNssFile or CreateNssFile with that name gets this
        /// instance from the dictionary. If the name is already registered, the existing instance
        /// is returned and the storages passed in are ignored.
        /// </summary>
        public static Nss CreateFrom(IRecording Recording, INSSStorage Root, INSSStorage System)
        {
            if (Recording == null || Root == null || System == null)
            {
                throw new InvalidDataException(Properties.Resources.IDS_MSG_INVALIDNSSDATA);
            }
            if (string.IsNullOrEmpty(Recording.Filename))
            {
                throw new InvalidDataException();
            }
            bool created = false;
            Nss Result = GetNss(Recording.Filename, out created);
            if (!created)
            {
                return Result;
            }
            // Marks the instance so that UpdateCreationTime leaves the file on disk alone.
            Result.m_bNoFileOperation = true;
            Result.m_StoreRoot = Root;
            Result.m_StoreSystem = System;

            return Result;
        }

		//opens the NSS database file to store our storages
		public static Nss CreateNssFile(string FileName)
		{
			Nss Result = null;
			try
			{
				Result = CreateNssFileInternal(FileName);
			}
			catch (Exception e)
			{
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}

			if (Result == null)
			{
				// Unlike OpenNssFile, this fallback asks for a writable experiment, so it fails
				// when the experiment reports CanSave as false.
				Result = GetNSSFromRecording(FileName, false);
			}
			return Result;
		}

		private static Nss CreateNssFileInternal(string FileName)
		{
			//first we test if the requested file is already open
            bool CreatedNew;
			Nss Result = GetNss(FileName, out CreatedNew);
			//If the requested file is opened already we return the object
			if (!CreatedNew)
			{
				return Result;
			}

			//by default we assume that NSS will fail
			bool Success = false;
			try
			{
				//try to create/open the NSS file
				Result.m_NssFile = new NSSFiles();

                // An existing file is first opened read-only with memory maps, adding simultaneous
                // readers when single-file recording is on. A file that is absent, or that fails
                // to open, is created new below as write-only with simultaneous readers allowed.
                if (File.Exists(FileName))
                {
                    // The instance was just built by GetNss, so m_bNoFileOperation is still false
                    // and the creation time is set to now before the file is opened.
                    Result.UpdateCreationTime();
                    nssFlags flags = nssFlags.nssACCESS_READ_ONLY | nssFlags.nssOPEN_EXISTING | nssFlags.USE_MEMORY_MAPS;
                    if (GlobalManager.Instance.GetSingleFileRecording())
                    {
                        flags |= nssFlags.ALLOW_SIMULT_READERS;
                    }
                    Result.m_NssFile.OpenStorage(FileName, flags, out Result.m_StoreRoot);
                }
                // m_StoreRoot is null here both when the file was absent and when opening the
                // existing file failed.
                if (Result.m_StoreRoot == null)
                {
                    Result.m_NssFile.CreateStorage(FileName, nssFlags.nssCREATE_NEW | nssFlags.WRITE_ONLY | nssFlags.ALLOW_SIMULT_READERS, out Result.m_StoreRoot);
                }

				//on a NSS error, release the object and return NULL
				if (Result.m_StoreRoot == null)
				{
					return null;
				}

				//try to create/open the System storage
                Result.m_StoreRoot.OpenStorage(STR_STOREROOT, nssFlags.nssOPEN_EXISTING | nssFlags.USE_MEMORY_MAPS | nssFlags.nssACCESS_READ_ONLY, out Result.m_StoreSystem);

                // A root without a System storage gets one created, so a brand-new file ends up
                // with the same layout as an existing one.
                if (Result.m_StoreSystem == null)
                {
                    Result.m_StoreRoot.CreateStorage(STR_STOREROOT, nssFlags.nssCREATE_NEW | nssFlags.WRITE_ONLY | nssFlags.USE_MEMORY_MAPS | nssFlags.ALLOW_SIMULT_READERS, out Result.m_StoreSystem);
                }
				//on a NSS error, release the object and return NULL
				if (Result.m_StoreSystem == null)
				{
					return null;
				}

				//everything is ok, return the object
				Success = true;
				return Result;
			}
			catch (Exception e)
			{
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
			}
			finally
			{
				if (!Success)
				{
					if (Result != null)
					{
						Result.Dispose();
					}

					Result = null;
				}
			}

			//any error has lead to this point
			return null;
		}

		//We return the Nss Object if the file is already open
		private static Nss GetNss(string filename, out bool CreatedNew)
		{
			// The empty-name result (null with CreatedNew false) is passed on as null by every
			// caller's early return.
			if (string.IsNullOrEmpty(filename))
			{
				Trace.TraceError("GetNss Failed, Filename is null or empty");
				CreatedNew = false;
				return null;
			}

			lock (s_objLock)
			{
				// Recreates the dictionary if it has been cleared, before any lookup.
				if (m_dctOpenFiles == null)
				{
					m_dctOpenFiles = new Dictionary<string, GenericPair<int, Nss>>(3);
				}
				CreatedNew = false;
				try
				{
					GenericPair<int, Nss> file;

					if (m_dctOpenFiles.TryGetValue(filename, out file))
					{
						// The pair is written back after the increment, which keeps the stored
						// count correct whether GenericPair is a class or a struct.
						file.Key++;
						m_dctOpenFiles[filename] = file;
						return file.Value;
					}

					// A new entry starts with count 1. The caller still has to attach storages,
					// and it disposes the instance on failure so that the entry goes away.
					Nss Result = new Nss(filename);
					m_dctOpenFiles[filename] = new GenericPair<int, Nss>(1, Result);

					CreatedNew = true;

					return Result;
				}
				catch (Exception ex)
				{
					// After an exception the method returns null with CreatedNew false, so the
					// callers return null.
					percLib32.PERC_ASSERT_FAILURE_EXCEPTION(ex);
					Trace.TraceError("GetNss Failed, Filename: {0}, Already in collection: {3}, Error:{1}{2}", filename, Environment.NewLine, ex.StackTrace, m_dctOpenFiles.ContainsKey(filename));
				}
			}

			return null;
		}
		#endregion Static Data and Methods

		private string _filename;
		/// <summary>
		/// Lowers the holder count, and returns true when the entry is removed or when the
		/// dictionary or name is null. Dispose treats true as last holder gone. For example, after
		/// two opens of one file the count is 2: the first Dispose brings it to 1 and returns
		/// false, and the second removes the entry and returns true. A name that isn't registered
		/// gives false.
		/// </summary>
		private bool RemoveNss(string FileName)
		{
			if (m_dctOpenFiles == null || FileName == null)
			{
				return true;
			}

			GenericPair<int, Nss> file;
			if (m_dctOpenFiles.TryGetValue(FileName, out file))
			{
				file.Key--;
				if (file.Key <= 0)
				{
					return m_dctOpenFiles.Remove(FileName);
				}
				m_dctOpenFiles[FileName] = file;
			}
			return false;
		}

        public string FileName
        {
            get { return _filename; }
        }

		#region DataMembers

		/// <summary>
		/// True when the storages came from a recording through CreateFrom, which makes
		/// UpdateCreationTime skip the file.
		/// </summary>
		private bool m_bNoFileOperation = false;		
		private NSSFiles m_NssFile;
		//these pointers are NSS interfaces
		private INSSStorage m_StoreRoot;
		/// <summary>
		/// Every region read, write and existence check goes through this storage, and those
		/// methods return false while it is null.
		/// </summary>
		private INSSStorage m_StoreSystem;

        private static object s_objLock = new object();

        /// <summary>
        /// Process-wide compression default, loaded in the static constructor. It is copied into
        /// _useCompression only when an instance is constructed, so later changes affect new
        /// instances only.
        /// </summary>
        private static bool _useCompressionPreference = false;
        /// <summary>
        /// Per-instance setting that decides the stream flags and the "x" suffix used by Save.
        /// </summary>
        private bool _useCompression;
        #endregion

        static Nss()
        {
            // Checks that the setting is defined in the settings property collection before
            // reading it, and any value above zero enables compression.
            if (Properties.Settings.Default.Properties["WorkbenchCompression"] != null)
            {
                _useCompressionPreference = (Properties.Settings.Default.WorkbenchCompression > 0);
            }
            else
            {
                _useCompressionPreference = false;
            }
        }


        /// <summary>
        /// Only GetNss calls this, so every instance is registered in the dictionary from the
        /// start.
        /// </summary>
        private Nss(string filename)
        {
            this._filename = filename;
            UpdateCompressionFromFile();
        }

        #region Index Based Data Access

        /// <summary>
        /// Maps the enum value to store and stream names, opens that store read-only under System,
        /// and scans it for the stream under its plain or compressed name. Any failure or exception
        /// gives false, and the store is released in finally on every path.
        /// </summary>
        public bool ContainsNssRegion(NssRegion Region)
        {
            if (m_StoreSystem == null)
            {
                return false;
            }

            INSSStorage Store = null;
            try
            {
                NssRegionDescriptionAttribute RegionDescription = null;
                if (!this.GetRegionDescription(Region, out RegionDescription))
                {
                    return false;
                }

                m_StoreSystem.OpenStorage(RegionDescription.Store, nssFlags.nssACCESS_READ_ONLY | nssFlags.nssOPEN_EXISTING, out Store);
                if (Store == null)
                {
                    return false;
                }

                return this.NssElementExists(Store, RegionDescription.Stream);
            }
            catch (Exception Err)
            {
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(Err);
                return false;
            }
            finally
            {
                Misc.ReleaseComObject(Store);
            }
        }

        /// <summary>
        /// Linear scan of the store's elements, where indices run from 1 to the count inclusive.
        /// CompareTo is a culture-sensitive comparison, and 0 means equal. For example, ElementName
        /// "Wb.data" matches an element named "Wb.data" or "Wb.datax".
        /// </summary>
        private bool NssElementExists(INSSStorage Store, string ElementName)
        {
            if (Store == null || string.IsNullOrEmpty(ElementName))
            {
                return false;
            }

            int NumberofElements = 0;
            // The element count comes back through the ref parameter, so it stays 0 if nothing is
            // written.
            Store.GetElementCount(ref NumberofElements);

            string ItemName = null;
            nssFlags ItemFlags = default(nssFlags);
            Int64 ItemSize = 0;
            Int64 ItemModificationTime = 0;

            for (int i=1; i<=NumberofElements; i++)
            {
                Store.GetElementInfo(i, ref ItemName, ref ItemFlags, ref ItemSize, ref ItemModificationTime);
                if (ElementName.CompareTo(ItemName) == 0)
                {
                    return true;
                }
                // Also matches the name with the "x" suffix, so a compressed stream counts as
                // present.
                if ((ElementName + "x").CompareTo(ItemName) == 0)
                {
                    return true;
                }

            }


            return false;
        }
        /// <summary>
        /// Open
        /// </summary>
        /// <param name="Region">The region enumeration representing the stream to open</param>
        /// <param name="Data">out the Stream if available</param>
        /// <returns>bool for success</returns>
        public bool Open(NssRegion Region, out Stream Data)
        {
            Data = null;
            NssRegionDescriptionAttribute RegionDescription = null;
            // Names that the converter cannot describe, or descriptions with an empty store or
            // stream, give false with Data left null.
            if (!this.GetRegionDescription(Region, out RegionDescription))
            {
                return false;
            }

            return this.Open(RegionDescription.Store, RegionDescription.Stream, out Data);
        }
        /// <summary>
        /// Open
        /// </summary>
        /// <param name="DataName"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public bool Open(string DataName, out Stream Data)
        {
            // Only names that don't convert to an NssRegion are accepted, so enum-described
            // regions can be reached only through the enum overloads. The store is DataName, and
            // the stream is tried first as DataName + ".data", then as DataName + ".xml". For
            // example, "Foo" tries the streams Foo.data, Foo.datax, Foo.xml and Foo.xmlx in store
            // Foo.
            if (!this.IsRegionAllowed(DataName))
            {
                Data = null;
                return false;
            }
            bool b = this.Open(DataName, DataName + ".data", out Data);
            if (!b)
            {
                b = this.Open(DataName, DataName + ".xml", out Data);
            }           
            return b;
        }

        /// <summary>
        /// The data is copied into a managed stream before the finally block releases the item and
        /// store, so the returned Stream doesn't depend on them.
        /// </summary>
        private bool Open(string RegionName, string DataName, out Stream Data)
		{
            Data = null;
            if (m_StoreSystem == null)
            {
                return false;
            }

            INSSStorage Store = null;
            INSSStream Item = null;
			try
			{
				//the OPEN flag test if the requested region exists in the storage
				m_StoreSystem.OpenStorage(RegionName, nssFlags.nssOPEN_EXISTING | nssFlags.nssACCESS_READ_ONLY, out Store);

				//if the OpenStorage call failed, we return false
				if (Store == null)
				{
					return false;
				}

				//try to open the requested data item
				Store.OpenStream(DataName, nssFlags.nssOPEN_EXISTING | nssFlags.nssACCESS_READ_ONLY, out Item);
                if (Item == null)
                {
                    // Reading ignores UseCompression: the plain name is tried first and then the
                    // "x" name, so a stream is found whichever way it was written.
                    Store.OpenStream(DataName + 'x', nssFlags.nssOPEN_EXISTING | nssFlags.nssACCESS_READ_ONLY, out Item);
                }
				if (Item == null)
				{
					return false;
				}

                Data = ConvertIStreamToPersistStream(Item);
                
				return true;
			}
			catch (Exception e)
			{
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
				return false;
			}
			finally
			{
				Misc.ReleaseComObject(Item);
                Misc.ReleaseComObject(Store);
			}
		}


        /// <summary>
        /// Reads the stream's size with Stat, presets the buffer capacity to that size, copies
        /// cbSize bytes from the stream's seek pointer, and rewinds the result to position 0. A
        /// source that is not an IStream gives null.
        /// </summary>
        Core.Serialization.PersistStream ConvertIStreamToPersistStream(INSSStream Stream)
        {
            IStream Item = Stream as IStream;
            if (Item == null)
            {
                return null;
            }
            
            System.Runtime.InteropServices.ComTypes.STATSTG stat;

            Item.Stat(out stat, 0);
            Core.Serialization.PersistStream value = new Core.Serialization.PersistStream();
            value.Capacity = (int)stat.cbSize;
            // Null pointers are passed for the read and written byte counts, which IStream.CopyTo
            // allows.
            Item.CopyTo(value, stat.cbSize, IntPtr.Zero, IntPtr.Zero);
            value.Position = 0;

            return value;
        }

        /// <summary>
        /// Save
        /// </summary>
        /// <param name="Region">The region enumeration representing the stream to save</param>
        /// <param name="Data">Data to be saved</param>
        /// <returns>bool for success</returns>
        public bool Save(NssRegion Region, Stream Data)
        {
            NssRegionDescriptionAttribute RegionDescription = null;
            if (!this.GetRegionDescription(Region, out RegionDescription))
            {
                return false;
            }

            return this.Save(RegionDescription.Store, RegionDescription.Stream, Data);
        }

        /// <summary>
        /// Save
        /// </summary>
        /// <param name="DataName"></param>
        /// <param name="Data"></param>
        /// <returns></returns>
        public bool Save(string DataName, Stream Data)
		{
            // Writes only to DataName + ".data". The ".xml" stream name is tried when reading but
            // never written here.
            if (!this.IsRegionAllowed(DataName))
            {
                return false;
            }            
            return this.Save(DataName, DataName + ".data", Data);
		}


        /// <summary>
        /// COMPRESSED is added exactly when Save appends the "x" suffix, so the stream name and its
        /// content match.
        /// </summary>
        private nssFlags GetStreamFlags()
        {
            if (this.UseCompression)
            {
                return nssFlags.nssCREATE_NEW | nssFlags.WRITE_ONLY | nssFlags.COMPRESSED;
            }
            return nssFlags.nssCREATE_NEW | nssFlags.WRITE_ONLY;
        }

        /// <summary>
        /// The region store is opened, or created if absent. Any element under the plain name or
        /// the "x" name is then destroyed, and a new stream is created under the name for the
        /// current compression setting and filled with all of Data.
        /// </summary>
        private bool Save(string RegionName, string DataName, Stream Data)
		{
			//we have to open the "system" storage first
			if (m_StoreSystem == null || Data == null)
			{
				return false;
			}

			INSSStorage Store = null;
			INSSStream NSSStream = null;
            string StreamName = DataName;
            IStream Stream = null;
            // With compression on, "Foo.data" becomes "Foo.datax", the name the read path tries
            // second.
            if (this.UseCompression)
            {
                StreamName += "x";
            }

			try
			{
				//the OPEN function test if the requested region exists
				m_StoreSystem.OpenStorage(RegionName, nssFlags.nssOPEN_EXISTING | nssFlags.nssACCESS_READ_ONLY, out Store);
				//if the region doesn't exists, we create the storage
				if (Store == null)
				{
					m_StoreSystem.CreateStorage(RegionName, nssFlags.nssCREATE_NEW | nssFlags.WRITE_ONLY, out Store);
				}

				//if the CreateStorage call failed, we return false
				if (Store == null)
				{
					return false;
				}

				// NssElementExists also matches the suffixed name, so these checks remove an
				// earlier copy written with the other compression setting.
				if (this.NssElementExists(Store, DataName))
				{
					Store.DestroyElement(DataName);
				}

                if (this.NssElementExists(Store, StreamName))
                {
                    Store.DestroyElement(StreamName);
                }

				//create the item
                Store.CreateStream(StreamName, this.GetStreamFlags(), out NSSStream);

				//could we create our item?
				if (NSSStream == null)
				{
					return false;
				}

                //Write the bytes and then return to our sender
                long position = Data.Position;
                byte[] nssData = new byte[Data.Length];
                Data.Position = 0;
                Data.Read(nssData, 0, nssData.Length);
                Data.Position = position;

                Stream = NSSStream as IStream;
                // Writes the full buffer in one call, and passes a null pointer for the written
                // byte count.
                Stream.Write(nssData, nssData.Length, IntPtr.Zero);

                return true;
			}
			catch (Exception e)
			{
                percLib32.PERC_ASSERT_FAILURE_EXCEPTION(e);
				return false;
			}
			finally
			{
				Misc.ReleaseComObject(NSSStream);
                Misc.ReleaseComObject(Store);
                Misc.ReleaseComObject(Stream);
                Store = null;
                NSSStream = null;
                Stream = null;
			}
		}

        /// <summary>
        /// Builds a description whose store is RegionName and whose stream is empty, and asks the
        /// NssRegion converter to turn it into an enum value. The name is allowed only if the
        /// conversion gives something other than an NssRegion. If the converter cannot convert from
        /// a description, every name is refused.
        /// </summary>
        private bool IsRegionAllowed(string RegionName)
        {
            TypeConverter conv = TypeDescriptor.GetConverter(typeof(NssRegion));
            if (!conv.CanConvertFrom(typeof(NssRegionDescriptionAttribute)))
            {
                return false;
            }

            NssRegionDescriptionAttribute Description = new NssRegionDescriptionAttribute(RegionName, "");
            return !(conv.ConvertFrom(Description) is NssRegion);
        }

        /// <summary>
        /// The NssRegion type converter supplies the store and stream names for an enum value.
        /// False is returned when it cannot convert, or when either name is missing or empty.
        /// </summary>
        private bool GetRegionDescription(NssRegion Region, out NssRegionDescriptionAttribute RegionDescription)
        {
            RegionDescription = null;
            TypeConverter conv = TypeDescriptor.GetConverter(typeof(NssRegion));
            if (!conv.CanConvertTo(typeof(NssRegionDescriptionAttribute)))
            {
                return false;
            }

            NssRegionDescriptionAttribute Description = conv.ConvertTo(Region, typeof(NssRegionDescriptionAttribute)) as NssRegionDescriptionAttribute;
            if (Description == null || string.IsNullOrEmpty(Description.Store) || string.IsNullOrEmpty(Description.Stream))
            {
                return false;
            }

            RegionDescription = Description;
            return true;
        }
		#endregion
        public bool ContainsWorkbenchV2()
        {
            return this.ContainsNssRegion(NssRegion.WorkbenchV2);
        }

        public bool ContainsWorkbenchV3()
        {
            return this.ContainsNssRegion(NssRegion.WorkbenchV3);
        }

        public bool ContainsWorkbenchV6()
        {
            return ContainsNssRegion(NssRegion.WorkbenchV6);
        }

        private bool UseCompression
        {
            get { return _useCompression; }
        }

        /// <summary>
        /// Starts from the global default, then lets the file extension decide. For example,
        /// "a.CVWB" gives true (case-insensitive), "a.pvwb" gives false, and any other extension
        /// keeps the default.
        /// </summary>
        private void UpdateCompressionFromFile()
        {
            string filename = this.FileName;
            _useCompression = Nss.UseStreamCompressionAsDefault;
            if (!string.IsNullOrEmpty(filename))
            {
                string ext = Path.GetExtension(filename);

                if (String.Compare(ext, c_CompressedWorkbenchExtension, true) == 0)
                {
                    _useCompression = true;
                }
                else if (String.Compare(ext, c_UncompressedWorkbenchExtension, true) == 0)
                {
                    _useCompression = false;
                }
             
            }
        }

        /// <summary>
        /// Changing this affects DefaultExtenstion and instances constructed afterwards, not
        /// instances already open.
        /// </summary>
        internal static bool UseStreamCompressionAsDefault
        {
            get { return _useCompressionPreference; }
            set 
            {
                if (_useCompressionPreference != value)
                {                    
                    _useCompressionPreference = value;
                }
            }
        }

        /// <summary>
        /// Extension for new files follows the global default, so a file saved with it reopens with
        /// the same compression setting.
        /// </summary>
        public static string DefaultExtenstion
        {
            get 
            {
                if (UseStreamCompressionAsDefault)
                {
                    return c_CompressedWorkbenchExtension;
                }
                else
                {
                    return c_UncompressedWorkbenchExtension;
                }
            }
        }
        /// <summary>
        /// Sets the file's creation time to now. When that throws, it waits 100 ms and tries again,
        /// up to 30 attempts (about 3 s). A missing file ends the loop without any change.
        /// </summary>
        void UpdateCreationTime()
        {            
            if (m_bNoFileOperation)
            {
                return;
            }
            int RetryZaehler = 0;
            
            while (RetryZaehler < 30)
            {
                try
                {
                    RetryZaehler++;
                    FileInfo fi = new FileInfo(FileName);
                    if (fi.Exists)
                    {
                        fi.CreationTime = DateTime.Now;
                    }                    
                    break;
                }
                catch
                {
                    System.Threading.Thread.Sleep(100);
                    continue;
                }
            }            
        }

        #region IDisposable Members
        /// <summary>
        /// Dispose(false) does nothing, because all cleanup is in the disposing branch, so the
        /// finalizer only reports that Dispose was not called.
        /// </summary>
        ~Nss()
		{
			Dispose(false);
			percLib32.PERC_ASSERT_FAILURE_MSG("~Nss invoked. Nss object was not disposed explicitly!");
		}
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this); 
		}

        /// <summary>
        /// Cleanup runs only when RemoveNss reports the last holder gone. Otherwise m_bDisposed
        /// stays false, and each holder's own Dispose lowers the count once more. On the last
        /// release the System storage is flushed before the root, both references are dropped, and
        /// a collection is forced.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!m_bDisposed)
            {
                if (disposing)
                {
                    // dispose of any managed resources...
                    if (this.RemoveNss(FileName))
                    {
                        if (m_StoreSystem != null)
                        {
                            m_StoreSystem.Flush();
                        }
                        m_StoreSystem = null;

                        if (m_StoreRoot != null)
                        {
                            m_StoreRoot.Flush();
                        }
                        m_StoreRoot = null;
                        m_NssFile = null;
                        // The file name is cleared only after RemoveNss has used it as the
                        // dictionary key.
                        _filename = null;
                        m_bDisposed = true;
                        GCSupport.CollectNow();
                    }
                }
            }
        }
		#endregion
	}
}
