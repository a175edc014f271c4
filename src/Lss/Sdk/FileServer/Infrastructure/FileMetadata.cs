/*
 * Carries the original name of a stored file, which is set once at construction.
 */
namespace Lss.Sdk.FileServer.Infrastructure
{
    public sealed class FileMetadata
    {
        public FileMetadata(string fileName)
        {
            this.Name = fileName;    
        }

        public string Name { get; private set; }
    }
}
