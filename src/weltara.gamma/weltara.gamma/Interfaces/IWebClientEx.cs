/*
 * Declares a web client that uploads file data to an address or downloads from one as tasks, and
 * reports progress and completion through four events.
 */
using System.Threading.Tasks;

/// <summary>
/// These delegates sit in the global namespace, outside WeltaRa.Gamma.Interfaces, so any file can
/// use them without a using directive.
/// </summary>
public delegate void UploadProgressChanged(object sender, ProgressChangedEventArgs e);
public delegate void UploadFileCompleted(object sender, ProgressCompletedEventArgs e);
public delegate void DownloadProgressChanged(object sender, DownloadProgressChangedEventArgs e);
public delegate void DownloadFileCompleted(object sender, DownloadProgressCompletedEventArgs e);

namespace WeltaRa.Gamma.Interfaces
{
    public interface IWebClientEx
    {
        event UploadProgressChanged UploadProgressChanged;
        event UploadFileCompleted UploadFileCompleted;
        event DownloadProgressChanged DownloadProgressChanged;
        event DownloadFileCompleted DownloadFileCompleted;
        Task UploadFile(string[] fileData, string address);
        Task DownloadFile(string address);
    }
}
