/*
 * Abstracts platform file handling: a PCLStorage root folder, opening or sending a file by path,
 * and reading its last-modified time.
 */
using PCLStorage;
using System;

namespace WeltaRa.Gamma.Interfaces
{
    public interface IFileService
    {
        IFolder RootFolder { get; }

        void OpenFile(string filePath, bool useDefaultApp = true);
        void SendFile(string filePath, bool useDefaultApp = true);
        DateTime GetLastModified(string filePath);
    }
}
