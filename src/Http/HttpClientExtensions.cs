/*
 * Sends any HttpContent with the PATCH verb by building the request by hand and passing it to
 * SendAsync.
 */
using System.Net.Http;
using System.Threading.Tasks;

namespace Utilities.Http
{
    public static class HttpClientExtensions
    {
        public static async Task<HttpResponseMessage> PatchAsync(this HttpClient client, string requestUri, HttpContent iContent)
        {
            // HttpMethod accepts any verb string, so PATCH is created by name here.
            var method = new HttpMethod("PATCH");
            var request = new HttpRequestMessage(method, requestUri)
            {
                Content = iContent
            };

            return await client.SendAsync(request);
        }
    }
}
