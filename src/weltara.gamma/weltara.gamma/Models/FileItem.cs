/*
 * One conversion job kept in the JSON file list: its input and output files, its status and its
 * creation time, plus display values for the list that are computed from them. Properties marked
 * JsonIgnore are derived and not saved. A new item gets a fresh GUID as its Id and the current
 * local time.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms;

namespace WeltaRa.Gamma.Models
{
    public class FileItem
    {
        public string Id { get; set; } = Guid.NewGuid().ToString();
        public DateTime CreatedAt { get; set; } = DateTime.Now;
        public FileInfo Input { get; set; }
        public FileInfo Output { get; set; }
        public FileStatus FileStatus { get; set; }

        [JsonIgnore]
        public string DisplayIcon => FileStatus == FileStatus.Done ? Output.Icon : Input.Icon;

        [JsonIgnore]
        public string DisplayText => FileStatus == FileStatus.Done ? Output.FileName : Input.FileName;

        [JsonIgnore]
        public string DisplayDetail
        {
            get
            {
                switch (FileStatus)
                {
                    case FileStatus.Done:
                        // Gives the month name and day, a bullet and the output size, for example
                        // "March 05 • 1.5 KB".
                        return $"{CreatedAt:MMMM dd} \u2022 {DisplayFileSize(Output.FileSize)}";
                    case FileStatus.UploadFailed:
                        return "Upload failed";
                    case FileStatus.ConvertFailed:
                        return "Conversion failed";
                    case FileStatus.DownloadFailed:
                        return "Download failed";
                    default:
                        return FileStatus.ToString();
                }
            }
        }

        [JsonIgnore]
        public Color DisplayDetailColor => IsFailed ? Color.Red : Color.Gray;

        [JsonIgnore]
        public Color DisplayOptionIconColor => IsFailed ? Color.Red : ColorEx.Primary;

        private bool IsFailed => FileStatus == FileStatus.UploadFailed || FileStatus == FileStatus.ConvertFailed ||
                                 FileStatus == FileStatus.DownloadFailed;

        public string DisplayFileSize(long size)
        {
            // Sizes step by 1024 with at most one decimal: 1536 gives 1.5 KB and 1048576 gives 1
            // MB.
            if (size < 1024)
                return $"{size} B";
            if (size < 1024 * 1024)
                return $"{size / 1024d:0.#} KB";
            return $"{size / (1024d * 1024):0.#} MB";
        }
    }
}
