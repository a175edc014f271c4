/*
 * Checks FileStorage built from a binary-data store and a metadata store. An empty upload is
 * refused, and a saved file can be consumed exactly once, after which both its data and its
 * metadata are gone.
 */
using System;
using System.IO;
using Lss.Sdk.FileServer.Infrastructure;
using Xunit;

namespace Lss.Sdk.FileServer.Tests
{
    /// <summary>
    /// The storage rules that the upload and the one-time download rest on.
    /// </summary>
    public sealed class FileStorageTests
    {
        [Fact]
        public void RefusesEmptyDataAndAConsumedFile()
        {
            var fileStorage = new FileStorage(new BinaryDataStorage(), new FileMetadataStorage());

            Assert.Throws<InvalidOperationException>(() => fileStorage.SaveFileAndGetId("a.txt", new byte[0]));

            string fileId = fileStorage.SaveFileAndGetId("a.txt", new byte[] { 1, 2, 3 });
            // The using block disposes the returned stream before the same id is tried again.
            using (Stream stream = fileStorage.Consume(fileId))
            {
                Assert.Equal(3, stream.Length);
            }

            Assert.Throws<InvalidOperationException>(() => fileStorage.Consume(fileId));
            Assert.Throws<InvalidOperationException>(() => fileStorage.GetMetadata(fileId));
        }
    }
}
