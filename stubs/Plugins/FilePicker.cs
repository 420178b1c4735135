// Stand-in for Xamarin.Plugin.FilePicker: the console device asks for a path.
using Plugin.FilePicker.Abstractions;
using Xamarin.Forms;

namespace Plugin.FilePicker.Abstractions
{
    public class FileData
    {
        public string FileName, FilePath;
        public byte[] DataArray;
    }
}

namespace Plugin.FilePicker
{
    public class CrossFilePicker
    {
        public static CrossFilePicker Current { get; } = new();

        /// <summary>
        /// allowedTypes is ignored here, whereas the plugin hands it to the platform picker to
        /// filter files.
        /// </summary>
        public async Task<FileData> PickFile(string[] allowedTypes = null)
        {
            var path = await ConsoleDevice.Ask("Pick a file", "Type the path of the file to pick; an empty line cancels.");
            if (path == null) return null;
            if (File.Exists(path)) return new FileData { FileName = Path.GetFileName(path), FilePath = Path.GetFullPath(path), DataArray = File.ReadAllBytes(path) };
            ConsoleDevice.Show("No such file: " + path);
            return null;
        }
    }
}
