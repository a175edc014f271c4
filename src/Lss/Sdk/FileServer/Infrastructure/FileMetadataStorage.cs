/*
 * Keeps file metadata in an in-memory dictionary keyed by file id, so entries exist only for the
 * life of the process.
 */
using System.Collections.Generic;

namespace Lss.Sdk.FileServer.Infrastructure
{
    public sealed class FileMetadataStorage
    {
        private readonly Dictionary<string, FileMetadata> dictionary = new Dictionary<string, FileMetadata>();

        public void AddOrUpdate(string fileId, FileMetadata fileMetadata)
        {
            this.dictionary[fileId] = fileMetadata;
        }

        public void Delete(string fileId)
        {
            if (!this.Exists(fileId))
            {
                return;
            }

            this.dictionary.Remove(fileId);
        }

        public bool Exists(string fileId)
        {
            return this.dictionary.ContainsKey(fileId);
        }

        public FileMetadata Get(string fileId)
        {
            // Throws KeyNotFoundException for an unknown id, so callers check Exists first.
            return this.dictionary[fileId];
        }
    }
}
