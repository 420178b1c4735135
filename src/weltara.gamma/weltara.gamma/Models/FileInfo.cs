/*
 * Describes the input or output file of a FileItem; Icon holds an image name.
 */
namespace WeltaRa.Gamma.Models
{
    public class FileInfo
    {
        public string FileName { get; set; }
        public string FilePath { get; set; }
        public string Extension { get; set; }
        public string Icon { get; set; }
        public long FileSize { get; set; }
    }
}
