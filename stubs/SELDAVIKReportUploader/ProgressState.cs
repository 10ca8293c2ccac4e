// Stand-in for the vendor cloud uploader's ProgressState: the step an upload of a report is in.
namespace SELDAVIKReportUploader
{
    public enum ProgressState
    {
        IDLE,
        REQUESTING_SAS,
        ZIPPING,
        ENCRYPTING,
        UPLOADING,
        SUCCESS,
        ERROR
    }
}
