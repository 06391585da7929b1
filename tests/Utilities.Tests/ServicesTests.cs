using System;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Utilities.Credentials;
using Utilities.Hardware;
using Utilities.Http;
using Utilities.Json;
using Utilities.Volumes;
using Xunit;

namespace Utilities.Tests
{
    public class ServicesTests
    {
        private class Person
        {
            public string Name { get; set; }
            public int Age { get; set; }
        }

        [Fact]
        public async Task PatchAsync_SendsPatchWithItsBody()
        {
            var port = new TcpListener(IPAddress.Loopback, 0);
            port.Start();
            string prefix = $"http://127.0.0.1:{((IPEndPoint)port.LocalEndpoint).Port}/";
            port.Stop();

            using (var listener = new HttpListener())
            using (var client = new HttpClient())
            {
                listener.Prefixes.Add(prefix);
                listener.Start();
                Task<HttpListenerContext> received = listener.GetContextAsync();

                Task<HttpResponseMessage> sent = client.PatchAsync(prefix + "items/1", new StringContent("{\"name\":\"new\"}"));
                HttpListenerContext context = await received;
                string body = new StreamReader(context.Request.InputStream).ReadToEnd();
                context.Response.StatusCode = 204;
                context.Response.Close();

                Assert.Equal("PATCH", context.Request.HttpMethod);
                Assert.Equal("/items/1", context.Request.Url.AbsolutePath);
                Assert.Equal("{\"name\":\"new\"}", body);
                Assert.Equal(HttpStatusCode.NoContent, (await sent).StatusCode);
            }
        }

        [Fact]
        public void BuildGetRequest_AddsPairsEncodedOrPlainAndDropsThePort()
        {
            Assert.Equal("http://host/path?a=1&b=x+y", HttpHelper.BuildGetRequest("http://host:8080/path?a=1", true, true, "b", "x y"));
            Assert.Equal("http://host:8080/path?a=1&b=x y", HttpHelper.BuildGetRequest("http://host:8080/path?a=1", false, false, "b", "x y"));
            Assert.Equal("http://host:8080/path", HttpHelper.BuildGetRequest("http://host:8080/path", false, false, "odd"));
        }

        [Fact]
        public async Task BuildPostContent_FormEncodesPairs()
        {
            Assert.Equal("a=1&b=x+y", await HttpHelper.BuildPostContent("a", "1", "b", "x y").ReadAsStringAsync());
            Assert.Equal(string.Empty, await HttpHelper.BuildPostContent("odd").ReadAsStringAsync());
        }

        [Fact]
        public void GetUrlParameter_ReadsTheQueryOrGivesEmpty()
        {
            Assert.Equal("x y", HttpHelper.GetUrlParameter("http://host/path?a=1&b=x%20y", "b"));
            Assert.Equal(string.Empty, HttpHelper.GetUrlParameter("http://host/path?a=1", "b"));
            Assert.Equal(string.Empty, HttpHelper.GetUrlParameter("not a url", "a"));
        }

        [Fact]
        public void NullToEmptyStringResolver_WritesNullStringsAsEmpty()
        {
            var settings = new JsonSerializerSettings { ContractResolver = new NullToEmptyStringResolver() };

            Assert.Equal("{\"Name\":\"\",\"Age\":3}", JsonConvert.SerializeObject(new Person { Age = 3 }, settings));
            Assert.Equal("Ann", JsonConvert.DeserializeObject<Person>("{\"Name\":\"Ann\"}", settings).Name);
        }

        [Fact]
        public void Credentials_SetReadRemoveThenReadFails()
        {
            string name = "Utilities.Tests." + Guid.NewGuid();

            Assert.True(CredentialsHelper.SetCredentials(name, "user", "secret"));
            Assert.True(CredentialsHelper.GetCredentials(name, out string userName, out string password));
            Assert.Equal("user", userName);
            Assert.Equal("secret", password);
            Assert.Equal(Tuple.Create("user", "secret", (string)null), CredentialsHelper.GetCredentialsWithComment(name));

            Assert.True(CredentialsHelper.RemoveCredentials(name));
            Assert.False(CredentialsHelper.GetCredentials(name, out userName, out password));
            Assert.Null(userName);
            Assert.Null(CredentialsHelper.GetCredentialsWithComment(name));
            Assert.False(CredentialsHelper.RemoveCredentials(name));
        }

        [Fact]
        public void GetExtendedDriveInfo_RejectsABlankDriveLetter()
        {
            Assert.Throws<ArgumentNullException>(() => HardDiskInformation.GetExtendedDriveInfo(" ", false));
        }

        [Fact]
        public void EjectDrive_OfADriveThatIsNotReadySucceedsWithTheOpenError()
        {
            Assert.True(VolumeHelper.EjectDrive("Q:", "FAT32", out string errorMessage));
            Assert.False(string.IsNullOrEmpty(errorMessage));
        }
    }
}
