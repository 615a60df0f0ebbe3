// Part of the Xamarin.Forms.Platform.Android stand-in: the app's isolated storage (image cache).
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Threading.Tasks;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>
    /// .NET's isolated storage of the app, as Xamarin.Forms asks for it.
    /// </summary>
    internal sealed class AndroidIsolatedStorageFile : IIsolatedStorageFile
    {
        private readonly IsolatedStorageFile _store = IsolatedStorageFile.GetUserStoreForApplication();

        public Task CreateDirectoryAsync(string path)
        {
            _store.CreateDirectory(path);
            return Task.CompletedTask;
        }

        public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(_store.DirectoryExists(path));

        public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(_store.FileExists(path));

        public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(_store.GetLastWriteTime(path));

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access)
        {
            return Task.FromResult<Stream>(_store.OpenFile(path, mode, access));
        }

        public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
        {
            return Task.FromResult<Stream>(_store.OpenFile(path, mode, access, share));
        }
    }
}
