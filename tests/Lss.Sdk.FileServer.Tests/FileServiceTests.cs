/*
 * Drives the file server end to end over HTTP. RunningServices starts the real services once,
 * using the base address from App.config. FileServiceTests posts JSON uploads to the Files
 * endpoint, follows the returned link and checks status codes, bodies and headers. xUnit shares
 * one fixture instance across all tests of the class, so every test talks to the same running host
 * and its stored files. For that reason each test uploads its own file through the Upload and Post
 * helpers rather than relying on another test's file.
 */
using System;
using System.Configuration;
using System.IO;
using System.Net.Http;
using System.Runtime.Serialization.Json;
using System.ServiceModel.Configuration;
using System.Text;
using Lss.Sdk.FileServer.Services.Contracts;
using Lss.Sdk.FileServer.UI;
using Xunit;

namespace Lss.Sdk.FileServer.Tests
{
    /// <summary>
    /// Starts the services once, as App does, on the base address from the program's App.config.
    /// </summary>
    public sealed class RunningServices : IDisposable
    {
        public RunningServices()
        {
            var services = (ServicesSection)ConfigurationManager.GetSection("system.serviceModel/services");
            // The address comes from the first configured service's first base address; the tests
            // append "Files" directly to it, so it must end with a slash.
            this.BaseAddress = services.Services[0].Host.BaseAddresses[0].BaseAddress;
            this.Provider = new ApllicationServiceProvider(new TrayNotifier(), new WcfFileService());
            this.Provider.StartServices();
            this.Client = new HttpClient();
        }

        public string BaseAddress { get; private set; }

        public HttpClient Client { get; private set; }

        public ApllicationServiceProvider Provider { get; private set; }

        public void Dispose()
        {
            this.Client.Dispose();
            this.Provider.StopServices();
        }
    }

    /// <summary>
    /// Real HTTP requests to the running FileService.
    /// </summary>
    public sealed class FileServiceTests : IClassFixture<RunningServices>
    {
        private readonly RunningServices services;

        public FileServiceTests(RunningServices services)
        {
            this.services = services;
        }

        [Fact]
        public void UploadAnswersWithOneTimeLinkUnderFiles()
        {
            string downloadUrl = this.Upload("{\"FileName\":\"a.txt\",\"Base64Data\":\"AQID\"}");

            // The link must be the base address, then "Files/", then exactly 32 lowercase hex
            // digits, with nothing before or after.
            Assert.Matches("^" + this.services.BaseAddress + "Files/[0-9a-f]{32}$", downloadUrl);
        }

        [Fact]
        public void DownloadReturnsTheBytesOnceAsNamedAttachment()
        {
            // A non-ASCII name containing a space tests how the file name is encoded in the
            // download header.
            string downloadUrl = this.Upload("{\"FileName\":\"Отчёт 1.txt\",\"Base64Data\":\"AQID\"}");

            HttpResponseMessage first = this.services.Client.GetAsync(downloadUrl).Result;
            Assert.True(first.IsSuccessStatusCode);
            Assert.Equal(new byte[] { 1, 2, 3 }, first.Content.ReadAsByteArrayAsync().Result);
            Assert.Equal("application/octet-stream", first.Content.Headers.ContentType.MediaType);
            // The header uses the filename* form with UTF-8 percent-encoding, so each Cyrillic
            // letter becomes two escaped bytes and the space becomes %20.
            Assert.Equal(
                "attachment; filename*=UTF-8''%D0%9E%D1%82%D1%87%D1%91%D1%82%201.txt",
                string.Join(", ", first.Content.Headers.GetValues("Content-Disposition")));

            // A second request for the same link must fail, because a link works for one download
            // only.
            HttpResponseMessage second = this.services.Client.GetAsync(downloadUrl).Result;
            Assert.False(second.IsSuccessStatusCode);
        }

        [Fact]
        public void PreflightAnswersEmpty()
        {
            var request = new HttpRequestMessage(HttpMethod.Options, this.services.BaseAddress + "Files");
            HttpResponseMessage response = this.services.Client.SendAsync(request).Result;

            Assert.True(response.IsSuccessStatusCode);
            Assert.Empty(response.Content.ReadAsByteArrayAsync().Result);
        }

        [Fact]
        public void StartOnTakenPortLeavesProgramRunningInErrorState()
        {
            // A second provider is built the same way as the fixture's while the fixture's
            // services are still running.
            var second = new ApllicationServiceProvider(new TrayNotifier(), new WcfFileService());

            // The test passes only if starting and stopping this provider throw nothing and the
            // fixture's services still accept an upload afterwards.
            second.StartServices();
            second.StopServices();

            // The services that hold the port go on serving.
            this.Upload("{\"FileName\":\"a.txt\",\"Base64Data\":\"AQID\"}");
        }

        [Fact]
        public void UploadRefusesNullRequestBlankNameBlankDataAndInvalidBase64()
        {
            string[] requests =
            {
                "null",
                "{\"FileName\":\" \",\"Base64Data\":\"AQID\"}",
                "{\"FileName\":\"a.txt\",\"Base64Data\":\" \"}",
                "{\"FileName\":\"a.txt\",\"Base64Data\":\"not base64!\"}",
            };

            foreach (string json in requests)
            {
                HttpResponseMessage response = this.Post(json);
                // The JSON body serves as the assertion message, so a failure shows which of the
                // four cases was accepted.
                Assert.False(response.IsSuccessStatusCode, json);
                // A refused upload must not return a download link anywhere in its body, not even
                // inside an error payload.
                Assert.DoesNotContain("DownloadUrl", response.Content.ReadAsStringAsync().Result);
            }
        }

        private HttpResponseMessage Post(string json)
        {
            var content = new StringContent(json, Encoding.UTF8, "application/json");
            return this.services.Client.PostAsync(this.services.BaseAddress + "Files", content).Result;
        }

        private string Upload(string json)
        {
            HttpResponseMessage response = this.Post(json);
            // A refused upload fails the calling test at once, so callers only ever receive a link
            // the server actually issued.
            Assert.True(response.IsSuccessStatusCode);
            Stream body = response.Content.ReadAsStreamAsync().Result;
            var uploadResponse = (UploadResponse)new DataContractJsonSerializer(typeof(UploadResponse)).ReadObject(body);
            return uploadResponse.DownloadUrl;
        }
    }
}
