// The backend stand-in: the chat routes of ChatEndPointCoach (chats, their messages and
// participants). Messages saved here reach the other participants live through MessageHub.
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class ChatRoutes
    {
        public static Chat FindChat(Store s, Guid id)
        {
            lock (s.Gate) return s.Chats.FirstOrDefault(c => c.Id == id);
        }

        static object Recipient(Store s, UserRecord u) => new
        {
            RecipientId = u.Guid, UserGuid = u.Guid, UserId = u.Id, Name = u.FullName, RecipientName = u.FullName, FullName = u.FullName, FirstName = u.FirstName, LastName = u.LastName, Email = u.Email,
            RecipientType = u.Kind == Kinds.Trainer ? 1 : u.Kind == Kinds.Health ? 2 : u.Kind == Kinds.Coach ? 3 : u.Kind == Kinds.AthleticDirector ? 4 : 5,
            UserTypeName = ((dynamic)CoachUserRoutes.UserCell(s, u)).UserTypeName,
        };

        public static JObject Shape(Store s, Chat c, UserRecord viewer)
        {
            var athlete = c.AthleteGuid.HasValue ? s.AthleteByGuid(c.AthleteGuid.Value) : null;
            var users = c.ParticipantIds.Select(s.UserById).Where(u => u != null).ToList();
            int unread = Unread(c, viewer);
            var last = c.Messages.LastOrDefault();
            var others = string.Join(", ", users.Where(u => u.Id != viewer.Id).Select(u => u.FullName));
            return JObject.FromObject(new
            {
                ChatId = c.Id, Name = c.Name ?? others,
                CreatedByRecipientId = s.UserById(c.CreatorId)?.Guid, CreatedDate = c.Created, IsOpen = c.IsOpen, Status = c.IsOpen, IsActive = c.IsOpen, Active = c.IsOpen,
                IsHealth = c.IsHealth, DistrictId = s.District(c.DistrictId)?.Guid, DistrictGuid = s.District(c.DistrictId)?.Guid,
                AthleteGUID = c.AthleteGuid ?? Guid.Empty, AthleteName = athlete?.FullName ?? "", HaveParentalConsent = athlete?.HaveParentalConsent ?? true,
                LinkType = c.InjuryId.HasValue ? 2 : c.AthleteGuid.HasValue ? 1 : 0, LinkId = c.InjuryId ?? c.AthleteGuid ?? Guid.Empty, InjuryId = c.InjuryId,
                Recipients = users.Select(u => Recipient(s, u)).ToList(), Participants = users.Select(u => Recipient(s, u)).ToList(),
                Messages = c.Messages, LastMessage = last?["MessageText"]?.ToString() ?? "", LastMessageDate = last?["CreatedDate"], UnreadCount = unread,
                UnreadMessageCount = unread, HasUnread = unread > 0,
                // The chat list's row and the lists' header (ChatHistoryCell): whom it is about, the athlete's
                // injury or "No Injury Attached", the last message, read or not.
                LinkFullName = athlete?.FullName ?? others,
                LinkInfo = c.InjuryId.HasValue ? AthleteRoutes.InjuryTitle(s, c.InjuryId.Value) : "No Injury Attached",
                DisplayLastMessage = last?["MessageText"]?.ToString() ?? "", LastMessageTimeStamp = last == null ? "" : ((DateTime)last["CreatedDate"]).ToString("MM/dd/yyyy hh:mm tt"),
                IsLastMessageRead = unread == 0,
            });
        }

        /// <summary>The messages of others after the user last opened the chat (or wrote in it).</summary>
        static int Unread(Chat c, UserRecord u) =>
            c.Messages.Skip(c.ReadCount.TryGetValue(u.Id, out var r) ? r : 0).Count(m => m.Guid("CreatedByRecipientId") != u.Guid);

        static IEnumerable<Chat> ChatsOf(Store s, UserRecord u, bool? open, string search = null) =>
            s.Chats.Where(c => c.ParticipantIds.Contains(u.Id) && (open == null || c.IsOpen == open)
                && (string.IsNullOrEmpty(search) || c.ParticipantIds.Select(s.UserById).Any(x => x != null && x.FullName.Contains(search, StringComparison.OrdinalIgnoreCase))
                    || c.Messages.Any(m => (m["MessageText"]?.ToString() ?? "").Contains(search, StringComparison.OrdinalIgnoreCase))))
             .OrderByDescending(c => c.Messages.Count > 0 ? (DateTime)c.Messages.Last()["CreatedDate"] : c.Created);

        static JObject AddMessage(Store s, Chat c, UserRecord from, JToken m)
        {
            var msg = new JObject
            {
                ["ChatMessageId"] = Guid.NewGuid(), ["ChatId"] = c.Id, ["MessageText"] = m.Str("MessageText", "Message", "Text") ?? "",
                ["CreatedByRecipientId"] = from.Guid, ["MessageCreatedByName"] = from.FullName, ["CreatedDate"] = DateTime.Now,
                ["MessageType"] = m.Int("MessageType"), ["DistrictGuid"] = s.District(c.DistrictId)?.Guid,
                ["Files"] = m.Get("Files") is JArray f ? f : new JArray(),
            };
            lock (s.Gate)
            {
                c.Messages.Add(msg);
                c.ReadCount[from.Id] = c.Messages.Count;
            }
            return msg;
        }

        static bool In(Chat c, UserRecord u) => c != null && c.ParticipantIds.Contains(u.Id);

        public static void Map(RouteGroupBuilder g)
        {
            g.MapPost("/Chat/CreateChat", async (HttpContext ctx, IHubContext<MessageHub> hub) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx); var me = ctx.Me();
                var ids = new List<int> { me.Id };
                foreach (var r in (b.Get("Recipients") as JArray ?? new JArray()))
                {
                    var u = s.UserByIdOrGuid(r.Str("RecipientId", "UserGuid", "UserId", "ID"));
                    if (u != null && !ids.Contains(u.Id)) ids.Add(u.Id);
                }
                if (ids.Count < 2) return Api.Error("Choose at least one other participant.");
                var c = new Chat
                {
                    CreatorId = me.Id, ParticipantIds = ids, DistrictId = me.DistrictId,
                    IsHealth = ids.Select(s.UserById).Any(u => u?.Kind == Kinds.Health),
                };
                var ag = b.Guid("AthleteGUID", "AthleteGuid"); if (ag != Guid.Empty) c.AthleteGuid = ag;
                if (b.Int("LinkType") == 2 && b.Guid("LinkId") != Guid.Empty) c.InjuryId = b.Guid("LinkId");
                lock (s.Gate) s.Chats.Add(c);
                foreach (var m in (b.Get("Messages") as JArray ?? new JArray()))
                    if (!string.IsNullOrEmpty(m.Str("MessageText")) || m.Get("Files") is JArray { Count: > 0 }) AddMessage(s, c, me, m);
                var shaped = Shape(s, c, me);
                if (c.Messages.Count > 0)
                    await hub.Clients.Groups(c.ParticipantIds.Where(i => i != me.Id).Select(MessageHub.Group).ToList()).SendAsync("NewMessage", MessageHub.Wire(c.Messages.Last()));
                return Api.Json(shaped);
            });
            // A medical note comes wrapped with its district ({ChatMessage: {...}, DistrictId}), a chat's message as it is.
            g.MapPost("/Chat/CreateChatMessage", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx); var me = ctx.Me();
                b = b.Get("ChatMessage") as JObject ?? b;
                var c = FindChat(s, b.Guid("ChatId", "ChatID"));
                if (!In(c, me)) return Api.Error("Chat not found.", 404);
                if (!c.IsOpen) return Api.Error("This chat is closed.");
                return Api.Json(AddMessage(s, c, me, b));
            });
            g.MapMethods("/Chat/UpdateChatMessage", new[] { "POST", "PUT" }, async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx); var me = ctx.Me();
                b = b.Get("ChatMessage") as JObject ?? b;
                var c = FindChat(s, b.Guid("ChatId", "ChatID"));
                if (!In(c, me)) return Api.Error("Chat not found.", 404);
                var id = b.Str("ChatMessageId");
                JObject m;
                lock (s.Gate)
                {
                    m = c.Messages.FirstOrDefault(x => (string)x["ChatMessageId"] == id);
                    if (m == null) return Api.Error("Message not found.", 404);
                    if (b.Str("MessageText") != null) m["MessageText"] = b.Str("MessageText");
                    if (b.Get("Files") is JArray f) m["Files"] = f;
                }
                return Api.Json(m);
            });
            // The medical notes of an injury (messages of its chat): a note with its id is edited, one without is added.
            g.MapPost("/Chat/UpdateMedicalNotes", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx); var me = ctx.Me(); int n = 0;
                foreach (var note in b.Get("messages") as JArray ?? new JArray())
                {
                    var c = FindChat(s, note.Guid("ChatId"));
                    if (!In(c, me) || string.IsNullOrWhiteSpace(note.Str("MessageText"))) continue;
                    var id = note.Guid("ChatMessageId");
                    JObject m;
                    lock (s.Gate) m = id == Guid.Empty ? null : c.Messages.FirstOrDefault(x => x.Guid("ChatMessageId") == id);
                    if (m == null) AddMessage(s, c, me, note);
                    else lock (s.Gate) m["MessageText"] = note.Str("MessageText");
                    n++;
                }
                return Api.Json(n > 0 ? (object)true : "Error");
            });
            g.MapGet("/Chat/GetChat", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var c = FindChat(s, ctx.QGuid("chatId"));
                if (!In(c, me)) return Api.Error("Chat not found.", 404);
                return Api.Json(Shape(s, c, me));
            });
            g.MapGet("/Chat/GetChatList", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); bool? open = bool.TryParse(ctx.Q("active", "IsActive"), out var o) ? o : null;
                int type = ctx.QInt("type"); var link = ctx.QGuid("Id");
                lock (s.Gate)
                {
                    var chats = ChatsOf(s, me, open, ctx.Q("searchText"));
                    if (type > 0 && link != Guid.Empty) chats = chats.Where(c => c.AthleteGuid == link || c.InjuryId == link);
                    return Api.Json(chats.Select(c => Shape(s, c, me)).ToList());
                }
            });
            g.MapGet("/Chat/GetChatListForRecipientCount", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); bool open = !bool.TryParse(ctx.Q("active"), out var o) || o;
                lock (s.Gate) return Api.Json(ChatsOf(s, me, open, ctx.Q("searchText")).Count());
            });
            g.MapGet("/Chat/GetOpenHealthUnreadChatCountByUserGuid", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = s.UserByIdOrGuid(ctx.Q("RecipientId")) ?? ctx.Me();
                lock (s.Gate) return Api.Json(ChatsOf(s, me, true).Where(c => c.IsHealth).Count(c => Unread(c, me) > 0));
            });
            g.MapMethods("/Chat/MarkChatAsRead", new[] { "GET", "POST" }, (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var c = FindChat(s, ctx.QGuid("chatId"));
                if (!In(c, me)) return Api.Error("Chat not found.", 404);
                lock (s.Gate) c.ReadCount[me.Id] = c.Messages.Count;
                return Api.Json(true);
            });
            g.MapPost("/Chat/ChangeChatStatus", async (HttpContext ctx, IHubContext<MessageHub> hub) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx); var me = ctx.Me();
                // The chat list sends { Id, IsClosed } where IsClosed carries the new open state (WillOpen).
                var c = FindChat(s, b.Guid("ChatId", "ChatID", "Id"));
                if (!In(c, me)) return Api.Error("Chat not found.", 404);
                bool open = b.Bool("Status", "IsOpen", "WillOpen", "IsClosed");
                lock (s.Gate) c.IsOpen = open;
                await hub.Clients.Groups(c.ParticipantIds.Where(i => i != me.Id).Select(MessageHub.Group).ToList()).SendAsync("ChangeChatStatus", c.Id, open);
                return Api.Json(true);
            });
            g.MapMethods("/Chat/CreateChatRecipients", new[] { "POST" }, async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx); var me = ctx.Me();
                var list = (b.Get("Recipients") as JArray) ?? (b as JArray) ?? new JArray();
                // The app names the chat in each recipient (ChatRecipient.ChatId).
                var c = FindChat(s, b is JObject && b.Guid("ChatId", "ChatID") != Guid.Empty ? b.Guid("ChatId", "ChatID") : list.FirstOrDefault()?.Guid("ChatId", "ChatID") ?? Guid.Empty);
                if (!In(c, me)) return Api.Error("Chat not found.", 404);
                lock (s.Gate)
                    foreach (var r in list)
                    {
                        var u = s.UserByIdOrGuid(r.Str("RecipientId", "UserGuid", "UserId", "ID") ?? r.ToString());
                        if (u != null && !c.ParticipantIds.Contains(u.Id)) c.ParticipantIds.Add(u.Id);
                    }
                // The app (SelectProvidersPageModel) counts only the answer true as done.
                return Api.Json(true);
            });
            g.MapMethods("/Chat/AttachStudentToGeneralChat", new[] { "GET", "POST" }, (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var c = FindChat(s, ctx.QGuid("chatId"));
                var a = s.AthleteByIdOrGuid(ctx.Q("studentID"));
                if (!In(c, me) || a == null) return Api.Error("Chat or student not found.", 404);
                lock (s.Gate) c.AthleteGuid = a.Guid;
                // The app (ChatPageModel.AttachStudentToChat) counts only the answer "success" as done.
                return Api.Json("success");
            });
            g.MapMethods("/Chat/AttachInjuryToGeneralChat", new[] { "GET", "POST" }, async (HttpContext ctx, IHubContext<MessageHub> hub) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var c = FindChat(s, ctx.QGuid("chatId"));
                var a = s.AthleteByIdOrGuid(ctx.Q("athleteGuid"));
                if (!In(c, me) || a == null) return Api.Error("Chat or athlete not found.", 404);
                var injuryId = ctx.QGuid("injuryId");
                lock (s.Gate) { c.InjuryId = injuryId; c.AthleteGuid = a.Guid; }
                // The others' open chat shows the injury (App.InjuryAttachedCallback); the app reads the answer as AthleteAndInjuryMini.
                await hub.Clients.Groups(c.ParticipantIds.Where(i => i != me.Id).Select(MessageHub.Group).ToList()).SendAsync("InjuryAttached", c.Id, injuryId, a.Guid, ctx.QBool("HaveParentalConsent"));
                return Api.Json(AthleteRoutes.Mini(s, a, injuryId.ToString()));
            });
            g.MapMethods("/Chat/UpdateHealthActionRequired", new[] { "GET", "POST" }, (HttpContext ctx) =>
            {
                var s = ctx.S(); var c = FindChat(s, ctx.QGuid("chatId"));
                if (!In(c, ctx.Me())) return Api.Error("Chat not found.", 404);
                lock (s.Gate) c.Messages.Add(new JObject { ["ChatMessageId"] = Guid.NewGuid(), ["ChatId"] = c.Id, ["MessageText"] = "Health action: " + (ctx.Q("customText") ?? ctx.Q("healthAction")), ["CreatedByRecipientId"] = ctx.Me().Guid, ["MessageCreatedByName"] = ctx.Me().FullName, ["CreatedDate"] = DateTime.Now, ["MessageType"] = 0 });
                return Api.Json(true);
            });
            g.MapPost("/Chat/ChatInjuryStatus", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx);
                var injuryId = b.Guid("InjuryId", "InjuryGuid");
                JObject inj; lock (s.Gate) inj = s.Injuries.FirstOrDefault(i => i.Guid("InjuryGuid") == injuryId);
                return Api.Json(new { InjuryId = injuryId, IsOpen = inj?.Bool("IsOpen") ?? false, Status = inj?.Str("Status") ?? "", StatusId = inj?.Int("StatusId") ?? 0 });
            });
            g.MapGet("/Chat/GetApprovedProvidersBySchoolId", (HttpContext ctx) =>
            {
                // The app reads a list of ProviderApproved, for the chat's district (DistrictGuid)
                // or the caller's; a health user also gets the district's staff who use the health messenger.
                var s = ctx.S(); var me = ctx.Me(); int school = ctx.QInt("schoolId"); var dg = ctx.QGuid("DistrictGuid");
                var d = s.Data.Districts.FirstOrDefault(x => dg != Guid.Empty && x.Guid == dg) ?? s.DistrictOf(me);
                var list = s.Data.Users.Where(u => !u.Deleted && u.Id != me.Id && u.DistrictId == d.Id && (u.Kind == Kinds.Health || u.Kind == Kinds.Trainer || (me.Kind == Kinds.Health && u.AllowHealthMessenger)) && (school <= 0 || u.SchoolIds.Contains(school)));
                return Api.Json(list.Select(u => new
                {
                    ProviderGuid = u.Guid, ProviderName = u.FullName, ProviderTypeName = ((dynamic)CoachUserRoutes.UserCell(s, u)).UserTypeName, District_ID = d.Id,
                    OrgGuid = u.Kind == Kinds.Health ? u.OrgGuid : d.Guid, OrgName = u.Kind == Kinds.Health ? d.HealthPartnerName : d.Name, OrgSort = 0,
                }).ToList());
            });
            g.MapPost("/Chat/UploadFile/{**rest}", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var (uploaded, _) = await Api.Files(ctx);
                var files = new JArray();
                // The route is Chat/UploadFile/{ChatMessageId}/{district}: the files join that message.
                var msgId = ((string)ctx.Request.RouteValues["rest"] ?? "").Split('/')[0];
                lock (s.Gate)
                {
                    var m = s.Chats.SelectMany(c => c.Messages).FirstOrDefault(x => string.Equals((string)x["ChatMessageId"], msgId, StringComparison.OrdinalIgnoreCase));
                    // The picture's address as a file service gives it: whole, under this server's coach API, where the app fetches a file (ChatApiCallCoach.File).
                    var site = $"{ctx.Request.Scheme}://{ctx.Request.Host}{ctx.Request.PathBase}/coach/";
                    foreach (var f in uploaded)
                    {
                        var id = Guid.NewGuid(); f["FileId"] = id; s.Files.Add(f);
                        files.Add(new JObject { ["FileId"] = id, ["FileName"] = f["fileName"], ["FilePath"] = "Chat/File/" + id, ["ContentType"] = f["contentType"] });
                        if (m != null)
                        {
                            if (!(m["Files"] is JArray mf)) m["Files"] = mf = new JArray();
                            mf.Add(new JObject { ["FileId"] = id, ["FilePath"] = "Chat/File/" + id, ["ThumbnailFilePath"] = site + "Chat/File/" + id, ["MimeType"] = f["contentType"] });
                        }
                    }
                }
                return Api.Json(files.Count == 1 ? files[0] : files);
            });
            g.MapGet("/Chat/File/{id}/{**rest}", (HttpContext ctx, Guid id) =>
            {
                var s = ctx.S(); JObject f; lock (s.Gate) f = s.Files.FirstOrDefault(x => x.Guid("FileId") == id || x.Guid("ChatFileId") == id);
                return f == null ? Results.NotFound() : Results.File(Convert.FromBase64String((string)f["data"]), (string)f["contentType"] ?? "application/octet-stream", (string)f["fileName"]);
            });
        }
    }
}
