// Stand-in for the vendor's software-update service: it answers from the folder on this machine that the
// environment variable PERCEPTION_UPDATE_FOLDER names, laid out as <folder>/<package name>/<version>/<installer>
// (for example updates/perception/8.64.24113/PerceptionSetup.exe). The service cannot be reached when the
// variable is unset or the folder does not exist.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace SELDAVIKUpdateService
{
    public class UpdateService
    {
        public const string FOLDER_VARIABLE = "PERCEPTION_UPDATE_FOLDER";

        private readonly string m_Folder = Environment.GetEnvironmentVariable(FOLDER_VARIABLE);

        public bool CheckConnectivity()
        {
            return !string.IsNullOrEmpty(m_Folder) && Directory.Exists(m_Folder);
        }

        /// <summary>
        /// The versions the service offers of a package, each with the path of its installer (the first file
        /// of its version folder); none for a package it does not know.
        /// </summary>
        public IDictionary<string, string> GetReleases(string packageName)
        {
            if (!CheckConnectivity())
            {
                throw new IOException("The update service cannot be reached.");
            }
            var releases = new Dictionary<string, string>();
            string packageFolder = Path.Combine(m_Folder, packageName);
            if (Directory.Exists(packageFolder))
            {
                foreach (string versionFolder in Directory.GetDirectories(packageFolder))
                {
                    string installer = Directory.GetFiles(versionFolder).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
                    if (installer != null)
                    {
                        releases.Add(Path.GetFileName(versionFolder), installer);
                    }
                }
            }
            return releases;
        }
    }
}
