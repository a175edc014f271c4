/*
 * Combines the on-disk byte store and the in-memory metadata store into one store whose files can
 * each be downloaded once. A file counts as present only when both stores hold its id. Saving
 * writes the bytes first and then the metadata. Consuming removes the metadata and returns a
 * stream that deletes the file when it is closed.
 */
using System;
using System.IO;

namespace Lss.Sdk.FileServer.Infrastructure
{
    public sealed class FileStorage
    {
        private const string FileNotFoundErrorTemplate = "Файл с идентификатором \"{0}\" не найден.";

        private readonly BinaryDataStorage binaryDataStorage;
        private readonly FileMetadataStorage metadataStorage;

        public FileStorage(BinaryDataStorage binaryDataStorage, FileMetadataStorage metadataStorage)
        {
            this.binaryDataStorage = binaryDataStorage;
            this.metadataStorage = metadataStorage;
        }

        public Stream Consume(string fileId)
        {
            this.ThrowIfNotInStorage(fileId);

            // The metadata is removed before the stream opens, so a second request for the same id
            // fails the presence check even while the first request is still reading.
            this.metadataStorage.Delete(fileId);

            return this.binaryDataStorage.OpenRead(fileId, FileOptions.DeleteOnClose);
        }

        public FileMetadata GetMetadata(string fileId)
        {
            this.ThrowIfNotInStorage(fileId);

            return this.metadataStorage.Get(fileId);
        }

        public string SaveFileAndGetId(string fileName, byte[] data)
        {
            ThrowIfNoData(data);

            var fileId = this.GenerateFileId();
            this.binaryDataStorage.Save(fileId, data);
            this.metadataStorage.AddOrUpdate(fileId, new FileMetadata(fileName));
            return fileId;
        }

        private static void ThrowIfNoData(byte[] data)
        {
            if (data == null || data.Length == 0)
            {
                throw new InvalidOperationException("Невозможно сохранить файл без содержимого.");
            }
        }

        private string GenerateFileId()
        {
            // Gives a lower-case GUID with the dashes removed, which is a 32-character hex string.
            return Guid.NewGuid().ToString().Replace("-", string.Empty).ToLower();
        }

        private bool IsInStorage(string fileId)
        {
            return this.metadataStorage.Exists(fileId) && this.binaryDataStorage.Exists(fileId);
        }

        private void ThrowIfNotInStorage(string fileId)
        {
            if (!this.IsInStorage(fileId))
            {
                throw new InvalidOperationException(string.Format(FileNotFoundErrorTemplate, fileId));
            }
        }
    }
}
