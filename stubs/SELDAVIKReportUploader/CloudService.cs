// Stand-in for the vendor's cloud service (the upload-access request endpoint and the storage behind it): the
// cloud is the folder on this machine that the environment variable PERCEPTION_CLOUD_FOLDER names. Every
// service address reaches that folder; the service cannot be reached when the variable is unset or the folder
// does not exist. An upload access is the report's own folder in it (<folder>/<report id>), and each upload
// puts one file there.
using System;
using System.IO;

namespace SELDAVIKReportUploader
{
    public class CloudService
    {
        public const string FOLDER_VARIABLE = "PERCEPTION_CLOUD_FOLDER";

        private readonly string m_Folder = Environment.GetEnvironmentVariable(FOLDER_VARIABLE);

        public bool CheckConnectivity()
        {
            return !string.IsNullOrEmpty(m_Folder) && Directory.Exists(m_Folder);
        }

        /// <summary>
        /// Asks the service at url for write access for one report; answers the access to pass to Upload.
        /// </summary>
        public string RequestUploadAccess(string url, string reportId)
        {
            if (!CheckConnectivity())
            {
                throw new IOException("The cloud service at " + url + " cannot be reached.");
            }
            return Directory.CreateDirectory(Path.Combine(m_Folder, reportId)).FullName;
        }

        /// <summary>
        /// Stores content under name with an access that RequestUploadAccess gave; progress, when given,
        /// receives the percentage sent.
        /// </summary>
        public void Upload(string access, string name, Stream content, Action<int> progress)
        {
            if (!CheckConnectivity() || Path.GetDirectoryName(Path.GetFullPath(access)) != Path.GetFullPath(m_Folder).TrimEnd(Path.DirectorySeparatorChar))
            {
                throw new UnauthorizedAccessException("The upload access was not given by this service.");
            }
            long length = content.CanSeek ? content.Length - content.Position : 0;
            using (FileStream target = File.Create(Path.Combine(access, Path.GetFileName(name))))
            {
                var buffer = new byte[81920];
                int read;
                while ((read = content.Read(buffer, 0, buffer.Length)) > 0)
                {
                    target.Write(buffer, 0, read);
                    progress?.Invoke(length > 0 ? (int)(target.Length * 100 / length) : 0);
                }
            }
            if (length == 0)
            {
                progress?.Invoke(100);
            }
        }
    }
}
