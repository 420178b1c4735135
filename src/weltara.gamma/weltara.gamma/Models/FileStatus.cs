/*
 * Tracks a file through upload, conversion and download, with a failure state for each stage.
 */
namespace WeltaRa.Gamma.Models
{
    public enum FileStatus
    {
        Init,
        Done,
        Uploading,
        UploadFailed,
        Converting,
        ConvertFailed,
        Downloading,
        DownloadFailed,
    }
}
