// Stand-in for the vendor cloud uploader's UploadResult: how an upload of a report ended.
namespace SELDAVIKReportUploader
{
    public enum UploadResult
    {
        Success,
        Failed
    }
}
