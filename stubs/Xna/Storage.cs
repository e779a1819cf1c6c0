// Stand-in for the XNA Framework 3.1 host: the console's storage unit. A container is a folder under
// RootDirectory (Storage/ in the working directory; tests point it at a temporary folder).
using System;
using System.IO;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        /// <summary>
        /// The storage unit's folder; null means the console has no storage unit.
        /// </summary>
        public static string RootDirectory = "Storage";

        internal StorageDevice() { }

        public StorageContainer OpenContainer(string titleName)
        {
            return new StorageContainer(Path.Combine(RootDirectory, titleName));
        }
    }

    public class StorageContainer : IDisposable
    {
        internal StorageContainer(string path)
        {
            Path = path;
            Directory.CreateDirectory(path);
        }

        public string Path { get; private set; }

        public void Dispose() { }
    }
}
