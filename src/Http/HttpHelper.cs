/*
 * Builds GET URLs and form POST bodies from flat argument lists read as key, value, key, value,
 * and reads one query parameter back out of a URL.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Web;

namespace Utilities.Http
{
    public static class HttpHelper
    {
        public static string BuildGetRequest(string baseUrl, bool removePort, bool urlEncodeParameters, params string[] parameters)
        {
            UriBuilder builder = new UriBuilder(baseUrl);
            var query = HttpUtility.ParseQueryString(builder.Query);

            // An odd count is ignored entirely: ("a","1","b") adds nothing, while
            // ("a","1","b","2") sets a=1 and b=2. Keys already in the base URL's query are
            // overwritten rather than duplicated.
            if (parameters.Length % 2 == 0)
            {
                for (int i = 0; i < parameters.Length - 1; i += 2)
                    query[parameters[i]] = parameters[i + 1];
            }

            var queryString = string.Empty;

            if (urlEncodeParameters)
            {
                // The collection from ParseQueryString URL-encodes keys and values when turned
                // into a string.
                builder.Query = query.ToString();
            }
            else if (query.Count > 0)
            {
                // Without encoding, the query, original parameters included, is appended after the
                // URI, whose own query string is dropped.
                foreach (string key in query)
                    queryString += "&" + key + "=" + query[key];

                builder.Query = string.Empty;

                queryString = "?" + queryString.TrimStart('&');
            }

            // Leaving out the Port component drops any explicit port, so a base URL with :8080
            // comes back without it.
            if (removePort)
                return builder.Uri.GetComponents(UriComponents.Scheme | UriComponents.UserInfo | UriComponents.Host | UriComponents.Path | UriComponents.Query | UriComponents.Fragment, UriFormat.UriEscaped) + queryString;
            else
                return builder.Uri.GetComponents(UriComponents.AbsoluteUri, UriFormat.UriEscaped) + queryString;
        }

        public static FormUrlEncodedContent BuildPostContent(params string[] parameters)
        {
            Dictionary<string, string> values = new Dictionary<string, string>();

            // As in BuildGetRequest, an odd count gives empty content, and a repeated key makes
            // Dictionary.Add throw.
            if (parameters.Length % 2 == 0)
            {
                for (int i = 0; i < parameters.Length - 1; i += 2)
                    values.Add(parameters[i], parameters[i + 1]);
            }

            return new FormUrlEncodedContent(values);
        }

        public static string GetUrlParameter(string url, string parameter)
        {
            // A relative or unparseable URL makes Uri throw, and that becomes an empty string, the
            // same result as a missing parameter.
            try
            {
                var queryStringParams = HttpUtility.ParseQueryString(new Uri(url).Query);
                return queryStringParams.Get(parameter) ?? String.Empty;
            }
            catch
            {
                return string.Empty;
            }
        }
    }
}
