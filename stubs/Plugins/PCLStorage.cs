// Stand-in for PCLStorage, on the real file system.
using static System.Environment;
using IOPath = System.IO.Path;

namespace PCLStorage;

public enum FileAccess { ReadAndWrite }

public enum CreationCollisionOption { GenerateUniqueName, OpenIfExists }

public enum NameCollisionOption { ReplaceExisting }

public interface IFileSystem
{
    IFolder LocalStorage { get; }
    Task<IFile> GetFileFromPathAsync(string path);
}

public interface IFolder
{
    string Path { get; }
    Task<IList<IFile>> GetFilesAsync();
    Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option);
    Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option);
}

public interface IFile
{
    string Name { get; }
    string Path { get; }
    Task<Stream> OpenAsync(FileAccess fileAccess);
    Task MoveAsync(string newPath, NameCollisionOption collisionOption = NameCollisionOption.ReplaceExisting);
    Task DeleteAsync();
}

public static class FileSystem
{
    public static IFileSystem Current { get; } = new Disk();
}

class Disk : IFileSystem
{
    public IFolder LocalStorage => Entry.Folder(IOPath.Combine(GetFolderPath(SpecialFolder.LocalApplicationData, SpecialFolderOption.Create), "WeltaRa.Gamma"));
    public async Task<IFile> GetFileFromPathAsync(string path) => File.Exists(path) ? new Entry(path) : null;
}

// A folder or a file on disk.
class Entry : IFolder, IFile
{
    public Entry(string path) => Path = IOPath.GetFullPath(path);
    public string Name => IOPath.GetFileName(Path);
    public string Path { get; private set; }
    public async Task<IList<IFile>> GetFilesAsync() => Directory.GetFiles(Path).Select(f => new Entry(f)).ToList<IFile>();
    /// <summary>
    /// The option is ignored: with GenerateUniqueName the real PCLStorage makes a new folder, while
    /// this one opens any folder already there.
    /// </summary>
    public async Task<IFolder> CreateFolderAsync(string desiredName, CreationCollisionOption option) => Folder(IOPath.Combine(Path, desiredName));
    public async Task<Stream> OpenAsync(FileAccess fileAccess) => File.Open(Path, FileMode.Open);
    public async Task DeleteAsync() => File.Delete(Path);
    internal static IFolder Folder(string path) => new Entry(Directory.CreateDirectory(path).FullName);

    // The path, else the first free one of "name (2).ext", "name (3).ext", ...
    static string Free(string path) => Enumerable.Range(1, int.MaxValue)
        .Select(i => i < 2 ? path : $"{IOPath.ChangeExtension(path, null)} ({i}){IOPath.GetExtension(path)}").First(p => !File.Exists(p));

    public async Task<IFile> CreateFileAsync(string desiredName, CreationCollisionOption option)
    {
        var path = IOPath.Combine(Path, desiredName);
        if (option == CreationCollisionOption.GenerateUniqueName) path = Free(path);
        File.Open(path, FileMode.OpenOrCreate).Dispose();
        return new Entry(path);
    }

    public async Task MoveAsync(string newPath, NameCollisionOption collisionOption)
    {
        newPath = IOPath.GetFullPath(newPath);
        if (newPath == Path) return;
        File.Delete(newPath);
        File.Move(Path, newPath);
        Path = newPath;
    }
}
