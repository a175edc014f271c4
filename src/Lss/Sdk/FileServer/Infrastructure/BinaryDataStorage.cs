/*
 * Stores raw file bytes in a fixed folder under the user's application data directory, with one
 * disk file per id. The folder path is computed once in the static constructor, and Save creates
 * the folder on demand. Every stream is opened with no sharing, so a file that is open for reading
 * or writing cannot be opened again until it is closed.
 */
using System;
using System.IO;

namespace Lss.Sdk.FileServer.Infrastructure
{
    public sealed class BinaryDataStorage
    {
        private const string AppName = "ViPNet Local Signature Service";
        private const int FileSystemBufferSize = 4096;
        private const Environment.SpecialFolder FolderType = Environment.SpecialFolder.ApplicationData;
        private const string StorageName = "FileStorage";

        private static readonly string storageFolder;

        static BinaryDataStorage()
        {
            var specialFolder = Environment.GetFolderPath(FolderType);
            storageFolder = Path.Combine(Path.Combine(specialFolder, AppName), StorageName);
        }

        public bool Exists(string fileId)
        {
            var filePath = GetFilePath(fileId);
            return File.Exists(filePath);
        }

        public FileStream OpenRead(string fileId, FileOptions fileOptions)
        {
            return CreateFileStream(fileId, FileMode.Open, FileAccess.Read, fileOptions);
        }

        public void Save(string fileId, byte[] data)
        {
            CreateDirectoryIfNotExists();

            // CreateNew throws an IOException if a file with this id already exists, so an
            // existing id is never overwritten.
            using (var fileStream = CreateFileStream(fileId, FileMode.CreateNew, FileAccess.Write, FileOptions.None))
            {
                fileStream.Write(data, 0, data.Length);
            }
        }

        private static void CreateDirectoryIfNotExists()
        {
            if (Directory.Exists(storageFolder))
            {
                return;
            }

            Directory.CreateDirectory(storageFolder);
        }

        private static FileStream CreateFileStream(string fileId, FileMode fileMode, FileAccess fileAccess, FileOptions fileOptions)
        {
            var filePath = GetFilePath(fileId);
            return new FileStream(filePath, fileMode, fileAccess, FileShare.None, FileSystemBufferSize, fileOptions);
        }

        private static string GetFilePath(string fileId)
        {
            // The id is used as a plain file name inside the storage folder, so id "abc" maps to
            // the file abc in that folder.
            return Path.Combine(storageFolder, fileId);
        }
    }
}
