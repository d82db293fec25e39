// Stand-in for XNA 4.0's Microsoft.Xna.Framework.Storage, which MonoGame 3.8 does not have: a small working
// replacement that keeps each storage container as a folder of real files under the user's local data folder
// ($XDG_DATA_HOME or ~/.local/share on Linux), in SavedGames/<container name>/.
using System;
using System.IO;
using System.Threading.Tasks;

namespace Microsoft.Xna.Framework.Storage
{
    public sealed class StorageDevice
    {
        private readonly string rootPath;

        private StorageDevice(string rootPath) { this.rootPath = rootPath; }

        public bool IsConnected { get { return true; } }

        public static IAsyncResult BeginShowSelector(AsyncCallback callback, object state)
        {
            string root = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "SavedGames");
            return Complete(new StorageDevice(root), callback, state);
        }

        public static StorageDevice EndShowSelector(IAsyncResult result) { return ((Task<StorageDevice>)result).Result; }

        public IAsyncResult BeginOpenContainer(string displayName, AsyncCallback callback, object state)
        {
            return Complete(new StorageContainer(Directory.CreateDirectory(Path.Combine(rootPath, displayName)).FullName), callback, state);
        }

        public StorageContainer EndOpenContainer(IAsyncResult result) { return ((Task<StorageContainer>)result).Result; }

        private static IAsyncResult Complete<T>(T value, AsyncCallback callback, object state)
        {
            var source = new TaskCompletionSource<T>(state);
            source.SetResult(value);
            // Completes at once and runs the callback on the calling thread before returning,
            // unlike XNA, whose selector finishes asynchronously.
            if (callback != null) { callback(source.Task); }
            return source.Task;
        }
    }

    public sealed class StorageContainer : IDisposable
    {
        private readonly string path;

        internal StorageContainer(string path) { this.path = path; }

        public bool FileExists(string file) { return File.Exists(Path.Combine(path, file)); }

        public Stream OpenFile(string file, FileMode mode) { return File.Open(Path.Combine(path, file), mode); }

        public Stream CreateFile(string file) { return File.Create(Path.Combine(path, file)); }

        /// <summary>
        /// Empty here, unlike XNA, where disposing commits and closes the container.
        /// </summary>
        public void Dispose() { }
    }
}
