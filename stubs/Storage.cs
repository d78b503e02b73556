// Stand-in for the Xbox 360 storage device in XNA 3.1 (Microsoft.Xna.Framework.Storage): one
// device, backed by a real folder; each container is a folder under it.
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        static readonly StorageDevice device = new StorageDevice();

        /// <summary>
        /// The folder that holds the containers; tests point it at a temporary folder.
        /// </summary>
        public static string RootDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), "SavedGames");

        /// <summary>
        /// A test may set this false to remove the device.
        /// </summary>
        public bool IsConnected = true;

        /// <summary>
        /// The one storage device.
        /// </summary>
        public static StorageDevice Device
        {
            get { return device; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Directory.CreateDirectory(System.IO.Path.Combine(RootDirectory, titleName)).FullName);
        }
    }

    public class StorageContainer : IDisposable
    {
        readonly string path;

        internal StorageContainer(string path)
        {
            this.path = path;
        }

        public string Path
        {
            get { return path; }
        }

        public void Dispose()
        {
        }
    }
}
