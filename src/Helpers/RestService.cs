/*
 * Sends the app's HTTP calls to the parent API through one shared HttpClient, resolving relative
 * addresses against ServerSites.ParentApiSite and adding a bearer or basic Authorization header to
 * each request. The sign-in methods post credentials and pass the response to KeepSignIn, which
 * stores a returned token in App.CurrentUser and App.Settings. BearerToken later reads that stored
 * token for the signed-in calls. Requests go through SendAsync; the string methods then use
 * ReadTextAsync, which gives null on an error status, or read the body whatever the status, and
 * the dynamic methods pass the text through ParseBody. Failures are logged through App.GlobalLog
 * and come back as null, false or an empty string instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using LorvaRel.Objects;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RalriVio.Enums;
using RalriVio.PublicApiCall.PublicEndpoint;

namespace RalriVio.Helpers
{
    /// <summary>
    /// The HTTP client behind the parent and fan API calls. Addresses are relative to the parent
    /// API site (ServerSites.ParentApiSite); requests carry the signed-in user's bearer token,
    /// the calls made before sign-in ConfigValues.ParentBasicToken. The methods that return
    /// string give the body as it came (null on failure), the *Dynamic ones what
    /// JsonConvert.DeserializeObject makes of it.
    /// </summary>
    public static class RestService
    {
        private const string JsonMediaType = "application/json";
        /// <summary>
        /// Header schemes are set on each request, never on the client's default headers.
        /// </summary>
        private const string BearerScheme = "bearer";
        private const string BasicScheme = "Basic";
        private const string TokenEndpoint = "token";
        /// <summary>
        /// KeepSignIn returns this marker only after it has stored a token, so any other text the
        /// sign-in methods return is the server's own body.
        /// </summary>
        private const string Success = "success";

        /// <summary>
        /// One client serves all calls. Authorization is set on each HttpRequestMessage, so
        /// concurrent calls using bearer and basic tokens do not overwrite each other's header.
        /// </summary>
        private static readonly HttpClient client = new HttpClient();

        #region Sign-in

        /// <summary>
        /// Password sign-in at the token endpoint. Gives "success" after keeping the token and
        /// the user, or the server's answer (JSON with error_description) when it refuses.
        /// </summary>
        public static async Task<string> LogUserIn(string username, string password)
        {
            try
            {
                // A form-encoded password grant is built here and sent directly, because SendAsync
                // would always send the body as JSON.
                var form = new FormUrlEncodedContent(new Dictionary<string, string>
                {
                    { "grant_type", "password" },
                    { "username", username },
                    { "password", password }
                });
                var request = new HttpRequestMessage(HttpMethod.Post, Address(TokenEndpoint)) { Content = form };
                // The basic token is used because no user token exists before this call succeeds.
                request.Headers.Authorization = BasicToken();
                var response = await client.SendAsync(request).ConfigureAwait(false);
                // username is the fallback name when the token answer has no userName.
                return await KeepSignIn(response, username).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, nameof(LogUserIn));
                // Null marks an exception. A refused sign-in instead returns the server's body
                // from KeepSignIn.
                return null;
            }
        }

        /// <summary>
        /// Sign-in with a Facebook or Google token; accountType is the LorvaRelUserType as int.
        /// </summary>
        public static async Task<string> ExternalLogUserIn(string provider, string token, int accountType)
        {
            try
            {
                var body = JsonConvert.SerializeObject(new { Provider = provider, Token = token, AccountType = accountType });
                var response = await SendAsync(HttpMethod.Post, AccountEnpointPublic.ACCOUNT_EXTERNAL_LOGIN, body, BasicToken(), CancellationToken.None).ConfigureAwait(false);
                // userName is null here, so the stored name comes only from the answer's userName
                // field and is null if that field is missing.
                return await KeepSignIn(response, null).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, nameof(ExternalLogUserIn));
                return null;
            }
        }

        /// <summary>
        /// The Apple variant sends profile fields instead of a provider token, and the email is the
        /// fallback user name.
        /// </summary>
        public static async Task<string> ExternalAppleSignIn(string email, string firstName, string lastName, string appleId, int accountType)
        {
            try
            {
                var body = JsonConvert.SerializeObject(new { Email = email, FirstName = firstName, LastName = lastName, AppleId = appleId, AccountType = accountType });
                var response = await SendAsync(HttpMethod.Post, AccountEnpointPublic.ACCOUNT_EXTERNAL_APPLE_LOGIN, body, BasicToken(), CancellationToken.None).ConfigureAwait(false);
                return await KeepSignIn(response, email).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, nameof(ExternalAppleSignIn));
                return null;
            }
        }

        /// <summary>
        /// Asks the server to email a one-time code; gives its answer as text.
        /// </summary>
        public static async Task<string> CreateOneTimeLoginToken(string email)
        {
            try
            {
                var body = JsonConvert.SerializeObject(new { Email = email });
                var response = await SendAsync(HttpMethod.Post, AccountEnpointPublic.ACCOUNT_CREATE_ONE_TIME_LOGIN_TOKEN, body, BasicToken(), CancellationToken.None).ConfigureAwait(false);
                // The body is read whatever the status, so an error answer also comes back as
                // text. An exception gives an empty string rather than null.
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, nameof(CreateOneTimeLoginToken));
                return string.Empty;
            }
        }

        /// <summary>
        /// Sign-in with the emailed one-time code.
        /// </summary>
        public static async Task<string> OneTimeLogin(string token, string email)
        {
            try
            {
                var body = JsonConvert.SerializeObject(new { Email = email, Token = token });
                var response = await SendAsync(HttpMethod.Post, AccountEnpointPublic.ACCOUNT_ONE_TIME_LOGIN, body, BasicToken(), CancellationToken.None).ConfigureAwait(false);
                return await KeepSignIn(response, email).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, nameof(OneTimeLogin));
                return null;
            }
        }

        #endregion Sign-in

        #region Requests

        public static Task<string> Get(string url)
        {
            return GetCancellable(url, CancellationToken.None);
        }

        public static async Task<string> GetCancellable(string url, CancellationToken cancellationToken)
        {
            try
            {
                // BearerToken returns null when no token is stored, and the request then goes out
                // with no Authorization header.
                var response = await SendAsync(HttpMethod.Get, url, null, BearerToken(), cancellationToken).ConfigureAwait(false);
                return await ReadTextAsync(response).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                // The cancellable variants log under nameof(Get) and nameof(Post), so their
                // entries carry those names.
                Log(ex, nameof(Get));
                return null;
            }
        }

        /// <summary>
        /// useBasicToken is for the calls made before anyone is signed in.
        /// </summary>
        public static async Task<dynamic> GetDynamic(string url, bool useBasicToken)
        {
            try
            {
                var response = await SendAsync(HttpMethod.Get, url, null, useBasicToken ? BasicToken() : BearerToken(), CancellationToken.None).ConfigureAwait(false);
                // An error status makes ReadTextAsync return null, and ParseBody turns null into
                // null. An error answer and an empty body therefore look the same to the caller.
                return ParseBody(await ReadTextAsync(response).ConfigureAwait(false));
            }
            catch (Exception ex)
            {
                Log(ex, nameof(GetDynamic));
                return null;
            }
        }

        /// <summary>
        /// Posts the body (JSON text) as given; gives the answer as text.
        /// </summary>
        public static Task<string> Post(string url, string body)
        {
            // The token comes first in PostCancellable's parameter list, unlike the other methods.
            return PostCancellable(CancellationToken.None, url, body);
        }

        public static async Task<string> PostCancellable(CancellationToken cancellationToken, string url, string body)
        {
            try
            {
                var response = await SendAsync(HttpMethod.Post, url, body, BearerToken(), cancellationToken).ConfigureAwait(false);
                return await ReadTextAsync(response).ConfigureAwait(false);
            }
            catch (OperationCanceledException)
            {
                return null;
            }
            catch (Exception ex)
            {
                Log(ex, nameof(Post));
                return null;
            }
        }

        /// <summary>
        /// Posts with the parent basic token, for calls made before anyone is signed in; gives
        /// the body as it came (also for an error status), or null when nothing was received.
        /// </summary>
        public static async Task<string> PostWithBasicToken(string url, string body)
        {
            try
            {
                // Unlike Post, this path does not use ReadTextAsync, so error bodies such as
                // validation messages reach the caller.
                var response = await SendAsync(HttpMethod.Post, url, body, BasicToken(), CancellationToken.None).ConfigureAwait(false);
                return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, nameof(PostWithBasicToken));
                return null;
            }
        }

        public static async Task<dynamic> PostDynamic(string url, string body)
        {
            // There is no try block here because Post already catches and returns null, and
            // ParseBody itself catches JsonException.
            return ParseBody(await Post(url, body).ConfigureAwait(false));
        }

        public static async Task<dynamic> PostMessageList(CancellationToken cancellationToken, string url, string body)
        {
            // This is the cancellable form of PostDynamic. A cancelled call parses null and gives
            // null.
            return ParseBody(await PostCancellable(cancellationToken, url, body).ConfigureAwait(false));
        }

        /// <summary>
        /// Uploads one file as multipart form data (field "file"); gives the answer as text.
        /// </summary>
        public static async Task<string> PostAttachment(string url, byte[] file, string fileName)
        {
            try
            {
                var form = new MultipartFormDataContent();
                // A null file is sent as an empty part instead of failing.
                form.Add(new ByteArrayContent(file ?? new byte[0]), "file", fileName);
                // The request is built here instead of in SendAsync, because SendAsync would
                // replace this multipart content with JSON StringContent.
                var request = new HttpRequestMessage(HttpMethod.Post, Address(url)) { Content = form };
                request.Headers.Authorization = BearerToken();
                var response = await client.SendAsync(request).ConfigureAwait(false);
                return await ReadTextAsync(response).ConfigureAwait(false);
            }
            catch (Exception ex)
            {
                Log(ex, nameof(PostAttachment));
                return null;
            }
        }

        /// <summary>
        /// Downloads to localPath, replacing any file there; true when the file was written.
        /// </summary>
        public static async Task<bool> DownloadFile(string url, string localPath)
        {
            try
            {
                var request = new HttpRequestMessage(HttpMethod.Get, Address(url));
                request.Headers.Authorization = BearerToken();
                var response = await client.SendAsync(request).ConfigureAwait(false);
                // On an error status the method returns before touching localPath, so an existing
                // file there stays unchanged.
                if (!response.IsSuccessStatusCode)
                {
                    return false;
                }
                var bytes = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                // For a bare name such as "a.pdf", GetDirectoryName gives an empty string, so no
                // folder is created and the file is written relative to the working directory.
                var folder = Path.GetDirectoryName(localPath);
                if (!string.IsNullOrEmpty(folder))
                {
                    Directory.CreateDirectory(folder);
                }
                // The whole body is buffered in memory first. WriteAllBytes then replaces any
                // existing file.
                File.WriteAllBytes(localPath, bytes);
                return true;
            }
            catch (Exception ex)
            {
                Log(ex, nameof(DownloadFile));
                return false;
            }
        }

        /// <summary>
        /// Posts with the parent basic token, whether or not anyone is signed in; the body is
        /// read whatever the status.
        /// </summary>
        public static async Task<object> postDataToServiceWithBasicForgot(string url, string body)
        {
            try
            {
                var response = await SendAsync(HttpMethod.Post, url, body, BasicToken(), CancellationToken.None).ConfigureAwait(false);
                // A non-JSON reply comes back as a string and a JSON reply as a JObject or JArray,
                // so callers must handle both.
                return ParseBody(await response.Content.ReadAsStringAsync().ConfigureAwait(false));
            }
            catch (Exception ex)
            {
                Log(ex, nameof(postDataToServiceWithBasicForgot));
                return null;
            }
        }

        #endregion Requests

        #region Helpers

        /// <summary>
        /// A token answer ({access_token, userGuid, userName}) signs the user in: the token and
        /// the user are kept in App.CurrentUser and in the saved settings, and "success" is
        /// returned. Any other answer is returned as it came.
        /// </summary>
        private static async Task<string> KeepSignIn(HttpResponseMessage response, string userName)
        {
            // The body is read before the status check so that a refusal's text can be returned to
            // the caller.
            var body = await response.Content.ReadAsStringAsync().ConfigureAwait(false);
            if (!response.IsSuccessStatusCode)
            {
                return body;
            }
            JObject answer;
            try
            {
                // A success status whose body is not a JSON object, such as plain text or an
                // array, makes Parse throw, and the body is returned as it came.
                answer = JObject.Parse(body);
            }
            catch (JsonException)
            {
                return body;
            }
            var token = answer.Value<string>("access_token");
            // A JSON answer without access_token is treated as a non-sign-in reply and returned
            // unchanged.
            if (string.IsNullOrEmpty(token))
            {
                return body;
            }
            var guid = CommonHelper.ConvertToString(answer["userGuid"]);
            var name = answer.Value<string>("userName") ?? userName;

            // UserType is set to Parent whatever accountType the external sign-ins sent.
            App.CurrentUser = new LorvaRelUserMini
            {
                AccessToken = token,
                UserGuid = guid.ConvertToGuid(),
                UserName = name,
                UserType = LorvaRelUserType.Parent
            };
            // The token is stored in settings as well, so BearerToken can fall back on it when
            // App.CurrentUser is null or has no token.
            App.Settings.SetAccessToken(token);
            App.Settings.SetLastAccessTokenTimestamp(DateTime.Now);
            App.Settings.SetCurrentUserGuid(guid);
            App.Settings.SetCurrentUserName(name);
            App.Settings.SetCurrentUserType(LorvaRelUserType.Parent);
            return Success;
        }

        private static string Address(string url)
        {
            // The scheme check matters because on some platforms a path like "/account/x" parses
            // as an absolute file: URI, and it must still be joined to the API site.
            if (Uri.TryCreate(url, UriKind.Absolute, out var absolute) && (absolute.Scheme == Uri.UriSchemeHttp || absolute.Scheme == Uri.UriSchemeHttps))
            {
                return url;
            }
            return ServerSites.ParentApiSite + url.TrimStart('/');
        }

        private static AuthenticationHeaderValue BearerToken()
        {
            // The in-memory user's token is preferred, and the saved settings are read only when
            // it is empty.
            var token = App.CurrentUser?.AccessToken;
            if (string.IsNullOrEmpty(token))
            {
                token = App.Settings?.GetAccessToken();
            }
            // A null header means no Authorization header is sent.
            return string.IsNullOrEmpty(token) ? null : new AuthenticationHeaderValue(BearerScheme, token);
        }

        private static AuthenticationHeaderValue BasicToken()
        {
            // ConfigValues.ParentBasicToken is sent as the credential exactly as stored, with no
            // encoding here.
            return new AuthenticationHeaderValue(BasicScheme, ConfigValues.ParentBasicToken);
        }

        private static async Task<HttpResponseMessage> SendAsync(HttpMethod method, string url, string body, AuthenticationHeaderValue authorization, CancellationToken cancellationToken)
        {
            var request = new HttpRequestMessage(method, Address(url));
            request.Headers.Authorization = authorization;
            request.Headers.Accept.Add(new MediaTypeWithQualityHeaderValue(JsonMediaType));
            // GET requests carry no content. Every other method sends JSON content, which is an
            // empty string when body is null.
            if (method != HttpMethod.Get)
            {
                request.Content = new StringContent(body ?? string.Empty, Encoding.UTF8, JsonMediaType);
            }
            return await client.SendAsync(request, cancellationToken).ConfigureAwait(false);
        }

        private static async Task<string> ReadTextAsync(HttpResponseMessage response)
        {
            // On an error status the body is discarded, so callers cannot see the server's error
            // text.
            if (!response.IsSuccessStatusCode)
            {
                return null;
            }
            return await response.Content.ReadAsStringAsync().ConfigureAwait(false);
        }

        /// <summary>
        /// A body that is not JSON (plain text) is handed back as it came.
        /// </summary>
        private static object ParseBody(string body)
        {
            // Null, empty or whitespace-only text gives null instead of a parse attempt.
            if (string.IsNullOrWhiteSpace(body))
            {
                return null;
            }
            try
            {
                // Without a target type, Json.NET gives a JObject for a JSON object and a JArray
                // for an array, which callers use through dynamic.
                return JsonConvert.DeserializeObject(body);
            }
            catch (JsonException)
            {
                // A plain-text reply such as "Saved" is returned as the string "Saved", so a
                // dynamic result may be a string rather than a JSON token.
                return body;
            }
        }

        private static void Log(Exception ex, string method)
        {
            // The tag combines the class name, NewRelicConstant.DOT and the method name.
            App.GlobalLog(ex, nameof(RestService) + NewRelicConstant.DOT + method);
        }

        #endregion Helpers
    }
}
