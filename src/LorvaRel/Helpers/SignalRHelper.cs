/*
 * Keeps a SignalR connection to the server's message hub and routes its incoming events to app
 * callbacks. The constructor builds the connection and registers handlers that forward NewMessage,
 * ChangeChatStatus and InjuryAttached payloads to static methods on the app. Connecting,
 * disconnecting and sending are separate calls. Whenever the SignalR client needs an access token
 * it calls AuthenticateAndGetBearerToken, which reuses a cached token for under 12 hours and
 * otherwise signs in over HTTP in a way that depends on the app mode. ResetFlags clears that cache
 * so the next token request signs in again.
 */
using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using Plugin.Firebase.Auth;
using LorvaRel.Objects;
using RalriVio.Helpers;
using System;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace LorvaRel.Helpers
{
    public class SignalRHelper
    {
        private HubConnection hubConnection;
        private HttpClient client;
        /// <summary>
        /// Together with the empty LastBearerToken, this early timestamp forces a real sign-in on
        /// the first token request.
        /// </summary>
        DateTime LastAuthenticated = new DateTime(1900, 01, 01);
        string LastBearerToken = string.Empty;
        public SignalRHelper()
        {
            client = new HttpClient();
            // The result is discarded. If building fails, hubConnection stays null and
            // ConnectToMessageHub, DisconnectFromMessageHub and InvokeAsync all return without
            // doing anything.
            _ = InitConnection();
        }

        private bool InitConnection()
        {
            try
            {
                // The SignalR client invokes the token provider when it starts the connection, so
                // sign-in happens at StartAsync rather than here.
                hubConnection = new HubConnectionBuilder().WithUrl(ServerSites.SignalRServerUrl + "hubs/messageHub", options => {
                    options.AccessTokenProvider = () => AuthenticateAndGetBearerToken();
                }).Build();
                // The event names and argument types here must match what the hub sends. Each
                // handler only forwards its arguments to the app.
                hubConnection.On<ChatMessage>("NewMessage", (chatMessage) =>
                {
                    RalriVio.App.NewMessageCallback(chatMessage);
                });

                hubConnection.On<Guid, bool>("ChangeChatStatus", (ChatId, Status) =>
                {
                    RalriVio.App.ChangeChatStatusCallback(ChatId, Status);
                });

                hubConnection.On<Guid, Guid, Guid, bool>("InjuryAttached", (ChatId, InjuryId, AthleteGuid, HaveParentalConsent) =>
                {
                    RalriVio.App.InjuryAttachedCallback(ChatId, InjuryId, AthleteGuid, HaveParentalConsent);
                });
                return true;
            }
            catch (Exception ex)
            {
                return false;
            }
        }

        /// <summary>
        /// Only the Connected state is skipped. Calling StartAsync while Connecting or Reconnecting
        /// throws, and the catch absorbs that along with sign-in exceptions raised by the token
        /// provider.
        /// </summary>
        public async Task ConnectToMessageHub()
        {
            if (hubConnection == null) return;
            if (hubConnection.State == HubConnectionState.Connected) return;
            try
            {
                await hubConnection.StartAsync();
            }
            catch (Exception ex)
            {               
            }
        }

        public async Task DisconnectFromMessageHub()
        {
            if (hubConnection == null) return;
            try
            {
                await hubConnection.StopAsync();
            }
            catch (Exception ex)
            {
            }
        }

        /// <summary>
        /// After this call the next token request ignores any cached token and signs in again.
        /// </summary>
        public void ResetFlags()
        {
            LastAuthenticated = new DateTime(1900, 01, 01);
            LastBearerToken = string.Empty;
        }

        /// <summary>
        /// Maps each event to a hub method name, and any other enum value is ignored. Unlike the
        /// connect calls, exceptions from InvokeAsync, such as when the connection is not started,
        /// reach the caller.
        /// </summary>
        public async Task InvokeAsync(LorvaRel.Objects.Enums.SignalRMessageHubEvent messageEvent, object payload)
        {
            if (hubConnection == null) return;

            switch (messageEvent)
            {
                case LorvaRel.Objects.Enums.SignalRMessageHubEvent.NewMessage:
                    await hubConnection.InvokeAsync("BroadcastNewMessage", payload);
                    break;
                case LorvaRel.Objects.Enums.SignalRMessageHubEvent.NewChat:
                    await hubConnection.InvokeAsync("BroadcastNewChat", payload);
                    break;
                case LorvaRel.Objects.Enums.SignalRMessageHubEvent.ChangeChatStatus:
                    await hubConnection.InvokeAsync("BroadcastChangeChatStatus", payload);
                    break;
                case LorvaRel.Objects.Enums.SignalRMessageHubEvent.InjuryAttached:
                    await hubConnection.InvokeAsync("BroadcastInjuryAttached", payload);
                    break;
            }
        }

        /// <summary>
        /// Worked example: a token cached at 09:00 is returned by calls up to 20:59. At 21:00 the
        /// elapsed 12.0 hours is no longer below 12, so a new sign-in runs.
        /// </summary>
        private async Task<string> AuthenticateAndGetBearerToken()
        {
            string bearerToken = string.Empty;
            int hours = 12;
            double totalHours = (DateTime.Now - LastAuthenticated).TotalHours;
            if (CommonHelper.AreStringsEqual(LastBearerToken, string.Empty) == false && totalHours < hours)
            {
                bearerToken = LastBearerToken;
                return bearerToken;
            }

            // The coach signs in as Full does. In another mode (Parent) the method returns an empty
            // string and leaves the cache unchanged.
            if (RalriVio.App.CurrentAppMode == RalriVio.Enums.AppMode.Full || RalriVio.App.CurrentAppMode == RalriVio.Enums.AppMode.Coach)
            {
                // An HttpClient's BaseAddress cannot be changed once it has sent a request, hence
                // the null check. Both requests use absolute URIs, so the base address does not
                // redirect them.
                if (client.BaseAddress == null)
                    client.BaseAddress = new Uri(ServerSites.SignalRServerUrl);
                // Basic credentials authorize this call, while the user's name and password travel
                // in the JSON body.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("Basic", "<BASIC_AUTH_CREDENTIALS>");

                dynamic data = new
                {
                    Username = RalriVio.App.CurrentUser.UserName,
                    Password = RalriVio.App.CurrentUser.Password
                };
                StringContent stringContent = new StringContent(JsonConvert.SerializeObject(data));

                HttpRequestMessage request = new HttpRequestMessage
                {
                    RequestUri = new Uri(ServerSites.SignalRServerUrl + "Main/Authenticate"),
                    Method = HttpMethod.Post,
                    Content = stringContent
                };
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = await client.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    // The token is read from the access_token field of the JSON object response.
                    // If it comes back empty, the check below throws rather than caching it.
                    string jsonResult = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    dynamic jsonObject = JsonConvert.DeserializeObject<object>(jsonResult);
                    bearerToken = CommonHelper.ConvertToString(jsonObject["access_token"]);
                }
                else
                {
                    // These exceptions surface through the token provider, so StartAsync fails and
                    // the cached token and timestamp keep their previous values.
                    throw new Exception("Fail to authenticate " + RalriVio.App.CurrentUser.UserName);
                }
                if (string.IsNullOrEmpty(bearerToken))
                {
                    throw new Exception("Fail to authenticate " + RalriVio.App.CurrentUser.UserName + ". Empty bearer token");
                }
                LastBearerToken = bearerToken;
                LastAuthenticated = DateTime.Now;
            }
            else if (RalriVio.App.CurrentAppMode == RalriVio.Enums.AppMode.Health)
            {
                if (client.BaseAddress == null)
                    client.BaseAddress = new Uri(ServerSites.CoachApiSite);
                // Health mode sends the user's existing access token to the coach API, which
                // returns the hub token as a JSON string literal.
                client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue("bearer", RalriVio.App.CurrentUser.AccessToken);

                var stringContent = new StringContent(JsonConvert.SerializeObject(new RemoteLogin() { UserID = RalriVio.App.CurrentUser.UserGuid }));

                HttpRequestMessage request = new HttpRequestMessage
                {
                    RequestUri = new Uri(ServerSites.CoachApiSite + "Auth/HealthCreateRemoteLogin"),
                    Method = HttpMethod.Post,
                    Content = stringContent
                };
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/json");
                HttpResponseMessage response = await client.SendAsync(request);

                if (response.IsSuccessStatusCode)
                {
                    string jsonResult = response.Content.ReadAsStringAsync().GetAwaiter().GetResult();
                    bearerToken = JsonConvert.DeserializeObject<string>(jsonResult);
                }
                else
                {
                    throw new Exception("Fail to authenticate " + RalriVio.App.CurrentUser.UserName + ". Non existent provider: " + CommonHelper.ConvertToString(RalriVio.App.CurrentUser.UserGuid));
                }
                // Whatever string the body held is cached, including an empty one. The check at
                // the top treats an empty cached token as absent, so the next call signs in again.
                LastBearerToken = bearerToken;
                LastAuthenticated = DateTime.Now;
            }

            return bearerToken;
        }
    }
}
