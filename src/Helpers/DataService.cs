using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LorvaRel.Objects.Enums;
using Newtonsoft.Json;

namespace RalriVio.Helpers
{
    /// <summary>
    /// The HTTP client behind the coach API calls. Addresses are relative to the coach API site
    /// (ServerSites.CoachApiSite) unless a call names its own site; requests carry the signed-in
    /// user's bearer token, the *WithBasic* forms ConfigValues.BasicToken instead. The answer is
    /// read as JSON: the methods that return object give what JsonConvert.DeserializeObject makes
    /// of the body (a JToken, or the bare value of a JSON string, number or bool), or null when
    /// the request fails, the status is not a success or the body is empty.
    /// </summary>
    public static class DataService
    {
        private const string JsonMediaType = "application/json";
        private const string BearerScheme = "bearer";
        private const string BasicScheme = "Basic";
        private const string ApiTypeHeader = "ApiType";

        private static readonly HttpClient client = new HttpClient();

        /// <summary>
        /// Sent with every request as the ApiType header. It is shared static state and keeps
        /// its value until a caller sets it again.
        /// </summary>
        public static PartnerApiType ApiType { get; set; }

        public static async Task<dynamic> getDataFromService(string url, string parameter = "", string apiSite = null)
        {
            try
            {
                var response = await SendAsync(HttpMethod.Get, Address(url + parameter, apiSite), null, BearerToken(), CancellationToken.None).ConfigureAwait(false);
                return await ReadObjectAsync(response).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, NewRelicConstant.GET_DATA_FROM_SERVICE);
                return null;
            }
        }

        /// <summary>
        /// Gives the body as it came, without parsing it, or null on failure.
        /// </summary>
        public static async Task<string> getDataFromServiceWithoutSerelizeObject(string url)
        {
            try
            {
                var response = await SendAsync(HttpMethod.Get, Address(url, null), null, BearerToken(), CancellationToken.None).ConfigureAwait(false);
                if (!response.IsSuccessStatusCode)
                {
                    return null;
                }
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, NewRelicConstant.GET_DATA_FROM_SERVICE_WITHOUT_SERIALIZE_OBJECT);
                return null;
            }
        }

        /// <summary>
        /// A cancelled request gives null, as a failed one does.
        /// </summary>
        public static async Task<dynamic> getDataFromServiceCancelable(CancellationToken cancellationToken, string url)
        {
            try
            {
                var response = await SendAsync(HttpMethod.Get, Address(url, null), null, BearerToken(), cancellationToken).ConfigureAwait(false);
                return await ReadObjectAsync(response).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                Log(ex, NewRelicConstant.GET_DATA_FROM_SERVICE_CANCELLABLE);
                return null;
            }
        }

        /// <summary>
        /// Posts the body (JSON text) as given.
        /// </summary>
        public static async Task<dynamic> postDataToService(string url, string body = "", string apiSite = null)
        {
            try
            {
                var response = await SendAsync(HttpMethod.Post, Address(url, apiSite), body, BearerToken(), CancellationToken.None).ConfigureAwait(false);
                return await ReadObjectAsync(response).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, NewRelicConstant.POST_DATA_TO_SERVICE);
                return null;
            }
        }

        public static async Task<dynamic> putDataFromService(string url, string body)
        {
            try
            {
                var response = await SendAsync(HttpMethod.Put, Address(url, null), body, BearerToken(), CancellationToken.None).ConfigureAwait(false);
                return await ReadObjectAsync(response).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, NewRelicConstant.DATASERVICE);
                return null;
            }
        }

        public static Task<dynamic> postDataMessageListToService(string url, string body)
        {
            return postDataMessageListToService(CancellationToken.None, url, body);
        }

        /// <summary>
        /// A cancelled request gives null, as a failed one does.
        /// </summary>
        public static async Task<dynamic> postDataMessageListToService(CancellationToken cancellationToken, string url, string body)
        {
            try
            {
                var response = await SendAsync(HttpMethod.Post, Address(url, null), body, BearerToken(), cancellationToken).ConfigureAwait(false);
                return await ReadObjectAsync(response).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                Log(ex, NewRelicConstant.POST_DATA_MESSAGE_LIST_TO_SERVICE);
                return null;
            }
        }

        /// <summary>
        /// Posts with the app's basic token, for calls made before anyone is signed in.
        /// </summary>
        public static async Task<dynamic> postDataToServiceWithBasic(string url, string body)
        {
            try
            {
                var response = await SendAsync(HttpMethod.Post, Address(url, null), body, BasicToken(), CancellationToken.None).ConfigureAwait(false);
                return await ReadObjectAsync(response).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, NewRelicConstant.POST_DATA_TO_SERVICE_WITH_BASIC);
                return null;
            }
        }

        /// <summary>
        /// Like postDataToServiceWithBasic, but the body is read whatever the status, so the
        /// password-reset steps get the server's message when it refuses.
        /// </summary>
        public static async Task<dynamic> postDataToServiceWithBasicForgot(string url, string body)
        {
            try
            {
                var response = await SendAsync(HttpMethod.Post, Address(url, null), body, BasicToken(), CancellationToken.None).ConfigureAwait(false);
                return ParseBody(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
            catch (Exception ex)
            {
                Log(ex, NewRelicConstant.POST_DATA_TO_SERVICE_WITH_BASIC_FORGOT);
                return null;
            }
        }

        public static async Task<dynamic> GetRequestWithBasicToken(string url)
        {
            try
            {
                var response = await SendAsync(HttpMethod.Get, Address(url, null), null, BasicToken(), CancellationToken.None).ConfigureAwait(false);
                return await ReadObjectAsync(response).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, NewRelicConstant.GET_DATA_FROM_SERVICE);
                return null;
            }
        }

        /// <summary>
        /// School users (coach, trainer) go to the coach API, the others to the parent API; both
        /// with the user's token.
        /// </summary>
        public static async Task<dynamic> DeleteAccountPostDataService(bool isSchool, string url, string body)
        {
            try
            {
                var site = isSchool ? ServerSites.CoachApiSite : ServerSites.ParentApiSite;
                var response = await SendAsync(HttpMethod.Post, Address(url, site), body, BearerToken(), CancellationToken.None).ConfigureAwait(false);
                return await ReadObjectAsync(response).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, NewRelicConstant.DELETE_ACCOUNT_POST_DATA_SERVICE);
                return null;
            }
        }

        /// <summary>
        /// Serialises the body to JSON, posts it and reads the answer as T; default(T) on failure.
        /// </summary>
        public static async Task<T> PostAsync<T>(string url, object body = null)
        {
            try
            {
                // Without a body an empty JSON object is posted.
                var content = body == null ? "{}" : JsonConvert.SerializeObject(body);
                var response = await SendAsync(HttpMethod.Post, Address(url, null), content, BearerToken(), CancellationToken.None).ConfigureAwait(false);
                return await ReadAsync<T>(response).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, NewRelicConstant.POST_ASYNC);
                return default;
            }
        }

        public static Task<object> PostAsync(string url, object body)
        {
            return PostAsync<object>(url, body);
        }

        /// <summary>
        /// Reads the answer as T; default(T) on failure.
        /// </summary>
        public static async Task<T> GetAsync<T>(string url)
        {
            try
            {
                var response = await SendAsync(HttpMethod.Get, Address(url, null), null, BearerToken(), CancellationToken.None).ConfigureAwait(false);
                return await ReadAsync<T>(response).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, NewRelicConstant.GET_ASYNC);
                return default;
            }
        }

        /// <summary>
        /// Downloads to localPath, replacing any file there; true when the file was written.
        /// </summary>
        public static async Task<bool> getFileFromService(string url, string localPath)
        {
            try
            {
                var bytes = await DownloadAsync(Address(url, null)).ConfigureAwait(false);
                if (bytes == null)
                {
                    return false;
                }
                WriteFile(localPath, bytes);
                return true;
            }
            catch (Exception ex)
            {
                Log(ex, NewRelicConstant.GET_FILE_FROM_SERVICE);
                return false;
            }
        }

        /// <summary>
        /// Downloads from apiSite (the coach API when null), keeps a copy at localPath when one
        /// is given, and returns the bytes; null on failure.
        /// </summary>
        public static async Task<byte[]> getByteArrayFromService(string url, string localPath, string apiSite = null)
        {
            try
            {
                var bytes = await DownloadAsync(Address(url, apiSite)).ConfigureAwait(false);
                if (bytes != null && !string.IsNullOrEmpty(localPath))
                {
                    WriteFile(localPath, bytes);
                }
                return bytes;
            }
            catch (Exception ex)
            {
                Log(ex, NewRelicConstant.GET_BYTE_ARRAY_FROM_SERVICE);
                return null;
            }
        }

        #region Helpers

        private static string Address(string url, string apiSite)
        {
            if (Uri.TryCreate(url, UriKind.Absolute, out var absolute) && (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps))
            {
                return url;
            }
            var site = string.IsNullOrEmpty(apiSite) ? ServerSites.CoachApiSite : apiSite;
            return site + url.TrimStart('/');
        }

        private static AuthenticationHeaderValue BearerToken()
        {
            var token = App.CurrentUser?.AccessToken;
            if (string.IsNullOrEmpty(token))
            {
                token = App.Settings?.GetAccessToken();
            }
            return string.IsNullOrEmpty(token) ? null : new AuthenticationHeaderValue(BearerScheme, token);
        }

        private static AuthenticationHeaderValue BasicToken()
        {
            return new AuthenticationHeaderValue(BasicScheme, ConfigValues.BasicToken);
        }

        private static async Task<HttpResponseMessage> SendAsync(HttpMethod method, string address, string body, AuthenticationHeaderValue authorization, CancellationToken cancellationToken)
        {
            var request = new HttpRequestMessage(method, address);
            request.Headers.Authorization = authorization;
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(JsonMediaType));
            request.Headers.Add(ApiTypeHeader, ApiType.ToString());
            if (method != HttpMethod.Get)
            {
                request.Content = new StringContent(body ?? string.Empty, Encoding.UTF8, JsonMediaType);
            }
            return await client.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }

        private static async Task<object> ReadObjectAsync(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            return ParseBody(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
        }

        private static async Task<T> ReadAsync<T>(HttpResponseMessage response)
        {
            if (!response.IsSuccessStatusCode)
            {
                return default;
            }
            var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (string.IsNullOrWhiteSpace(body))
            {
                return default;
            }
            return JsonConvert.DeserializeObject<T>(body);
        }

        /// <summary>
        /// A body that is not JSON (plain text) is handed back as it came.
        /// </summary>
        private static object ParseBody(string body)
        {
            if (string.IsNullOrWhiteSpace(body))
            {
                return null;
            }
            try
            {
                return JsonConvert.DeserializeObject(body);
            }
            catch (JsonException)
            {
                return body;
            }
        }

        private static async Task<byte[]> DownloadAsync(string address)
        {
            var request = new HttpRequestMessage(HttpMethod.Get, address);
            request.Headers.Authorization = BearerToken();
            request.Headers.Add(ApiTypeHeader, ApiType.ToString());
            var response = await client.SendAsync(request).ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            return await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
        }

        private static void WriteFile(string localPath, byte[] bytes)
        {
            var folder = Path.GetDirectoryName(localPath);
            if (!string.IsNullOrEmpty(folder))
            {
                Directory.CreateDirectory(folder);
            }
            File.WriteAllBytes(localPath, bytes);
        }

        private static void Log(Exception ex, string method)
        {
            App.GlobalLog(ex, NewRelicConstant.DATASERVICE + NewRelicConstant.DOT + method);
        }

        #endregion Helpers
    }
}
