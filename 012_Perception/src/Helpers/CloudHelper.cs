/*
 * Collects diagnostic metadata and launches the cloud upload tool. AddMetaData inserts or updates
 * a pair in a process-wide dictionary and forwards it to the native diagnostics library.
 * StartCloudUploadTool writes the merged metadata, a new report id and an upload address into an
 * XML arguments file in the temp folder. It then starts CloudUploadTool.exe from this assembly's
 * folder, passing that file's path.
 */
using Perception.Cloud;
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace Perception.Helpers
{
    internal class CloudHelper
    {
        internal static void StartCloudUploadTool()
        {
            // Passes the stored dictionary itself, so the merge below adds nothing beyond it.
            StartCloudUploadTool(m_MetaData);
        }

        internal static void AddMetaData(string key, string value)
        {
            if (m_MetaData.ContainsKey(key))
                m_MetaData[key] = value;
            else
                m_MetaData.Add(key, value);

            Win32.percLib32.DiagnosticsAddMetaData(key, value);
        }

        /// <summary>
        /// Static and shared by every caller of AddMetaData and StartCloudUploadTool for the life
        /// of the process.
        /// </summary>
        static Dictionary<string, string> m_MetaData = new Dictionary<string, string>();
        
        internal static void StartCloudUploadTool(IReadOnlyDictionary<string, string> metaData)
        {
            string versionString = Assembly.GetExecutingAssembly().GetName().Version.ToString();

            // The assembly version fills two path segments of the upload address.
            var url = "https://dump-upload.example/api/request/perceptiondump/" + versionString + "/" + versionString 
                + "/";

            ToolArguments arguments = new ToolArguments
            {
                ShowDataTypeDialog = true,
                ShowContactInfoDialog = true,
                UploadUrl = url,
                ReportId = Guid.NewGuid().ToString()
            };
            string coreFolderPath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            string toolPath = Path.Combine(coreFolderPath, "CloudUploadTool.exe");
            string argsPath = Path.Combine(Path.GetTempPath(), "cloudtoolarguments.xml");

            List<MetadataEntry> entries = new List<MetadataEntry>();
            foreach(var val in metaData)
                entries.Add(new MetadataEntry(val.Key, val.Value));

            // Caller values win: stored {Version:1.0, OS:A} merged with caller {OS:B} yields OS:B,
            // then Version:1.0.
            foreach (var val in m_MetaData)
                if (!metaData.ContainsKey(val.Key))
                    entries.Add(new MetadataEntry(val.Key, val.Value));

            arguments.Metadata.AddRange(entries);

            // The file has a fixed name and is overwritten on each call; it is written even when
            // the tool is missing, in which case nothing is launched.
            File.WriteAllText(argsPath, arguments.Serialize());
            if (File.Exists(toolPath))
                System.Diagnostics.Process.Start(toolPath, "\"" + argsPath + "\"");
        }        
                
    }
}
