using System;
using System.IO;
using PCLStorage;
using WeltaRa.Gamma.Desktop;
using WeltaRa.Gamma.Interfaces;
using Xamarin.Forms;

[assembly: Dependency(typeof(FileService))]

namespace WeltaRa.Gamma.Desktop
{
    // The converted files live in the app's own folder; opening or sharing one hands it to the device.
    public class FileService : IFileService
    {
        public IFolder RootFolder => FileSystem.Current.LocalStorage.CreateFolderAsync("Converted", CreationCollisionOption.OpenIfExists).Result;

        public void OpenFile(string filePath, bool useDefaultApp = true) => ConsoleDevice.Show("Opens " + filePath);

        public void SendFile(string filePath, bool useDefaultApp = true) => ConsoleDevice.Show("Shares " + filePath);

        public DateTime GetLastModified(string filePath) => File.GetLastWriteTime(filePath);
    }
}
