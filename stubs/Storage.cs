// Stand-in for XNA's Microsoft.Xna.Framework.Storage (the Xbox storage device), which MonoGame
// lacks and no registry serves. A container is a real folder under the user's data folder, per game
// title and container name; the environment variable XNA_STORAGE_ROOT points it at another folder.
using System;
using System.IO;
using System.Reflection;

namespace Microsoft.Xna.Framework.Storage
{
    public class StorageDevice
    {
        public bool IsConnected
        {
            get { return true; }
        }

        public StorageContainer OpenContainer(string titleName)
        {
            string root = Environment.GetEnvironmentVariable("XNA_STORAGE_ROOT");
            if (string.IsNullOrEmpty(root))
                root = Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create);
            string game = (Assembly.GetEntryAssembly() ?? typeof(StorageDevice).Assembly).GetName().Name;
            return new StorageContainer(System.IO.Path.Combine(root, game, titleName));
        }
    }

    public class StorageContainer : IDisposable
    {
        public StorageContainer(string path)
        {
            Path = path;
            Directory.CreateDirectory(path);
        }

        public string Path { get; private set; }

        public void Dispose()
        {
        }
    }
}
