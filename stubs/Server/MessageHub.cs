// The backend stand-in: the chat hub (SignalR) that SignalRHelper connects to at chat/hubs/messageHub.
// The app saves a chat message through the chat routes, then asks the hub to broadcast it; the
// hub sends it to the chat's other participants that are connected.
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;

namespace Server
{
    public class MessageHub : Hub
    {
        readonly Store _store;
        public MessageHub(Store store) { _store = store; }

        public static string Group(int userId) => "user-" + userId;

        UserRecord Caller()
        {
            var http = Context.GetHttpContext();
            return http == null ? null : _store.UserByToken(Auth.BearerOf(http));
        }

        public override async Task OnConnectedAsync()
        {
            var u = Caller();
            if (u == null)
            {
                Context.Abort();
                return;
            }
            Context.Items["user"] = u.Id;
            await Groups.AddToGroupAsync(Context.ConnectionId, Group(u.Id));
            await base.OnConnectedAsync();
        }

        int Me => Context.Items.TryGetValue("user", out var v) ? (int)v : 0;

        /// <summary>A saved message as the hub's JSON protocol (System.Text.Json) writes it: a JObject would go out as nested empty arrays.</summary>
        public static System.Text.Json.JsonElement Wire(JObject o) => System.Text.Json.JsonDocument.Parse(o.ToString(Newtonsoft.Json.Formatting.None)).RootElement;

        static JObject Parse(object payload) => payload == null ? new JObject() : JObject.Parse(payload.ToString());

        IEnumerable<string> Others(Chat chat) => chat.ParticipantIds.Where(id => id != Me).Select(Group);

        /// <summary>A message saved through the chat routes goes to the other participants.</summary>
        public async Task BroadcastNewMessage(System.Text.Json.JsonElement payload)
        {
            var p = Parse(payload);
            var chat = ChatRoutes.FindChat(_store, p.Guid("ChatId"));
            if (chat == null) return;
            JObject msg;
            lock (_store.Gate)
            {
                var id = p.Str("MessageId", "ChatMessageId");
                msg = chat.Messages.LastOrDefault(m => id == null || m.Str("ChatMessageId") == id) ?? chat.Messages.LastOrDefault();
            }
            if (msg == null) return;
            await Clients.Groups(Others(chat).ToList()).SendAsync("NewMessage", Wire(msg));
        }

        public async Task BroadcastNewChat(System.Text.Json.JsonElement payload)
        {
            var p = Parse(payload);
            var chat = ChatRoutes.FindChat(_store, p.Guid("ChatId"));
            if (chat == null) return;
            var msg = chat.Messages.LastOrDefault();
            if (msg != null) await Clients.Groups(Others(chat).ToList()).SendAsync("NewMessage", Wire(msg));
        }

        public async Task BroadcastChangeChatStatus(System.Text.Json.JsonElement payload)
        {
            var p = Parse(payload);
            var chat = ChatRoutes.FindChat(_store, p.Guid("ChatId"));
            if (chat == null) return;
            bool status = p.Get("Status") != null ? p.Bool("Status") : chat.IsOpen;
            lock (_store.Gate) chat.IsOpen = status;
            await Clients.Groups(Others(chat).ToList()).SendAsync("ChangeChatStatus", chat.Id, status);
        }

        public async Task BroadcastInjuryAttached(System.Text.Json.JsonElement payload)
        {
            var p = Parse(payload);
            var chat = ChatRoutes.FindChat(_store, p.Guid("ChatId"));
            if (chat == null) return;
            var injuryId = p.Guid("InjuryId", "InjuryGuid");
            var athleteGuid = p.Guid("AthleteGuid", "StudentGuid");
            var athlete = _store.AthleteByGuid(athleteGuid);
            bool consent = p.Get("HaveParentalConsent") != null ? p.Bool("HaveParentalConsent") : athlete?.HaveParentalConsent ?? true;
            lock (_store.Gate) { chat.InjuryId = injuryId; chat.AthleteGuid = athleteGuid; }
            await Clients.Groups(Others(chat).ToList()).SendAsync("InjuryAttached", chat.Id, injuryId, athleteGuid, consent);
        }
    }
}
