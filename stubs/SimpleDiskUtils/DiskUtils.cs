// Stand-in for the SimpleDiskUtils plug-in (no device storage API here): reports the real free space of the disk that
// holds the game's data folder (Application.persistentDataPath), in megabytes.
using System.IO;
using UnityEngine;

namespace SimpleDiskUtils
{
    public static class DiskUtils
    {
        /// <summary>
        /// Free megabytes on the disk of the data folder; internal and external storage are the same disk here. The folder
        /// need not exist yet: its nearest existing parent folder is measured.
        /// </summary>
        public static int CheckAvailableSpace(bool isExternalStorage = true)
        {
            var folder = new DirectoryInfo(Application.persistentDataPath);
            while (!folder.Exists && folder.Parent != null)
            {
                folder = folder.Parent;
            }
            long bytes = new DriveInfo(folder.FullName).AvailableFreeSpace;
            return (int)(bytes / (1024L * 1024L));
        }
    }
}
