// The backend stand-in: the coach API's Notification routes (NotificationEndPointCoach and the
// literal routes of the messenger pages): inbox and sent lists of both messenger versions,
// compose and send, replies, threads, read marks, archive, attachments, compose filters,
// participants, alert details and the video call signals. The messages live in Messages.
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class NotificationRoutes
    {
        const string FileExtensions = ".jpg,.jpeg,.png,.gif,.pdf,.doc,.docx,.xls,.xlsx,.txt,.csv,.mp4,.mov";
        const int MaxAttachmentBytes = 10 * 1024 * 1024;

        static IEnumerable<int> Ids(string csv) =>
            (csv ?? "").Split(new[] { ',', ' ', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.TryParse(x, out var i) ? i : -1).Where(i => i > 0);

        /// <summary>The user a request names by guid (the app's UserGuid, UserId or parameter1), else the signed-in one.</summary>
        static UserRecord Who(HttpContext ctx, params string[] names)
        {
            var me = ctx.Me();
            var u = ctx.S().UserByIdOrGuid(ctx.Q(names) ?? "");
            return u != null && u.Id == me.Id ? u : me;
        }

        static object ComposeUser(Store s, UserRecord u) => new
        {
            ID = u.Guid.ToString(), Email = u.Email, Name = u.FullName, AppInstalled = !string.IsNullOrEmpty(u.DeviceToken),
            SportNames = string.Join(", ", (u.SportIds.Count > 0 ? u.SportIds : s.TeamsOf(u).Select(t => t.SportId).Distinct()).Select(i => s.Sport(i)?.Name)),
            SchoolNames = string.Join(", ", u.SchoolIds.Select(i => s.School(i)?.Name)), Grade = "", Gender = "", RowStyle = "", ParentAppInstalled = false, ParentName = "",
            Guardian_1_Email = "", Guardian_2_Email = "", MainItem_ID = 0, ParentId = "", Assignment = ((dynamic)CoachUserRoutes.UserCell(s, u)).UserTypeName,
            NotificationStatus = string.IsNullOrEmpty(u.DeviceToken) ? "email" : "mobile", RecipientType = "staff", Type = "Employee",
        };

        internal static object ComposeAthlete(Store s, Athlete a)
        {
            var guardians = a.GuardianIds.Select(s.UserById).Where(x => x != null).ToList();
            var first = guardians.FirstOrDefault();
            return new
            {
                ID = a.Guid.ToString(), Email = "", Name = a.FullName, AppInstalled = false,
                SportNames = string.Join(", ", a.TeamIds.Select(s.Team).Where(t => t != null).Select(t => s.Sport(t.SportId).Name).Distinct()),
                SchoolNames = s.School(a.SchoolId)?.Name, Grade = a.Grade.ToString(), Gender = a.Gender, RowStyle = "",
                ParentAppInstalled = guardians.Any(g => !string.IsNullOrEmpty(g.DeviceToken)), ParentName = first?.FullName ?? "",
                Guardian_1_Email = first?.Email ?? "", Guardian_2_Email = guardians.Skip(1).FirstOrDefault()?.Email ?? "", MainItem_ID = a.MainItemId,
                ParentId = first?.Guid.ToString() ?? Guid.Empty.ToString(), Assignment = a.Position ?? "",
                NotificationStatus = guardians.Any(g => !string.IsNullOrEmpty(g.DeviceToken)) ? "mobile" : guardians.Count > 0 ? "email" : "no_notification",
                RecipientType = "player", Type = "Roster",
            };
        }

        /// <summary>The recipients of a compose request, each { ID, studentId, userType, isSendToParent, isSendToStudent } or { id }.</summary>
        static List<(UserRecord, Athlete)> Recipients(Store s, JToken list, bool toParents)
        {
            var to = new List<(UserRecord, Athlete)>();
            foreach (var r in (list as JArray ?? new JArray()))
            {
                var id = r.Type == JTokenType.Object ? r.Str("ID", "id", "RecipientId", "UserGuid") : r.ToString();
                bool parents = toParents || (r.Type == JTokenType.Object && (r.Bool("isSendToParent") || r.Int("userType") == 2));
                to.AddRange(Messages.Resolve(s, id, parents, r.Type == JTokenType.Object ? r.Str("studentId") : null));
            }
            return to;
        }

        public static void Map(RouteGroupBuilder g)
        {
            // Version two lists, counts and thread options.
            g.MapPost("/Notification/MessageLists", async Task<IResult> (HttpContext ctx) => Api.Json(Messages.List(ctx.S(), ctx.Me(), await Api.Body(ctx), false)));
            g.MapPost("/Notification/SentMessageLists", async Task<IResult> (HttpContext ctx) => Api.Json(Messages.List(ctx.S(), ctx.Me(), await Api.Body(ctx), true)));
            g.MapGet("/Notification/MessageCounts", (HttpContext ctx) => Api.Json(Messages.Counts(ctx.S(), Who(ctx, "UserId"))));
            g.MapGet("/Notification/UpdateMessageThread", (HttpContext ctx) =>
                Messages.ThreadOption(ctx.S(), ctx.Me(), ctx.QInt("NotificationId"), ctx.QInt("MessageThreadOptions")));
            g.MapPost("/Notification/UpdateMultipleMessageThreadForArchived", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
                bool archive = b.Bool("IsArchived");
                int n = 0;
                lock (s.Gate)
                    foreach (var item in (b.Get("ArchivedMessageList") as JArray ?? new JArray()))
                    {
                        var m = Messages.Thread(s, item.Int("NotificationID"));
                        if (m == null || !Messages.Sees(m, me)) continue;
                        if (archive) m.ArchivedBy.Add(me.Id); else m.ArchivedBy.Remove(me.Id);
                        n++;
                    }
                return Api.Json(n > 0);
            });
            g.MapPost("/Notification/UpdateMarkAsReadUnread", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
                bool read = b.Bool("IsRead");
                var ids = b.Bool("IsSelectAll")
                    ? Messages.ListFor(s, me, false).Select(m => m.Id).ToList()
                    : Messages.IdList(b.Get("MessagesId")).ToList();
                return Api.Json(Messages.SetStatus(s, me, read ? 1 : 2, ids) > 0);
            });
            g.MapGet("/Notification/MessageDetails", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var m = Messages.Thread(s, ctx.QInt("NotificationId"));
                if (m == null || !Messages.Sees(m, me)) return Api.Error("Message not found.", 404);
                Messages.MarkRead(s, m, me, true);
                return Api.Json(Messages.Detail(s, m, me));
            });
            g.MapPost("/Notification/MessageReply", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
                var (reply, refusal) = Messages.TryReply(s, me, b.Int("NotificationID", "NotificationId"), b.Str("MessageText"), b.Str("RecipientID", "RecipientId"));
                return reply == null ? Api.Error(refusal) : Api.Json(reply.Id);
            });
            g.MapPost("/Notification/UploadAttachment/{id:int}/{**rest}", async (HttpContext ctx, int id) =>
            {
                var s = ctx.S(); var me = ctx.Me();
                var m = Messages.Find(s, id);
                if (m == null) return Api.Error("Message not found.", 404);
                var (files, _) = await Api.Files(ctx);
                if (files.Count == 0) return Api.Error("No file was sent.");
                if (files.Any(f => (long)f["size"] > MaxAttachmentBytes)) return Api.Error("The file is larger than the allowed size.");
                Messages.SaveAttachments(s, id, me, files);
                return Api.Json(true);
            });
            g.MapGet("/Notification/GetAttachments", (HttpContext ctx) => Messages.AttachmentFile(ctx.S(), ctx.QInt("NotificationId"), ctx.Q("fileName")));
            g.MapGet("/Notification/GetNotificationAttachmentList", (HttpContext ctx) =>
                Api.Json(Messages.AttachmentsOf(ctx.S(), ctx.QInt("NotificationId")).Select(Messages.Attachment).ToList()));
            g.MapGet("/Notification/GetFullAttachmentListByNotificationID", (HttpContext ctx) =>
            {
                var s = ctx.S(); var m = Messages.Thread(s, ctx.QInt("NotificationId"));
                if (m == null) return Api.Json(new object[0]);
                var ids = new[] { m.Id }.Concat(Messages.RepliesFor(m, ctx.Me()).Select(r => r.Id));
                return Api.Json(ids.SelectMany(i => Messages.AttachmentsOf(s, i)).Select(Messages.Attachment).ToList());
            });
            g.MapGet("/Notification/GetRecipientAttachmentCount", (HttpContext ctx) => Api.Json(Messages.RecipientAttachmentCount(ctx.S(), ctx.Me(), ctx.QInt("NotificationId"))));
            g.MapGet("/Notification/MaxAttachmentFileSize", () => Api.Json(MaxAttachmentBytes));
            g.MapGet("/Notification/GetFileExtension", () => Api.Json(FileExtensions));
            g.MapGet("/Notification/CheckMessengerVersionByUserGUID", (HttpContext ctx) => Api.Json(ctx.Me().MessengerVersion));

            // Participants of a message.
            g.MapGet("/Notification/EditParticipantList", (HttpContext ctx) =>
            {
                var s = ctx.S(); var m = Messages.Thread(s, ctx.QInt("NotificationId"));
                if (m == null || !Messages.Sees(m, ctx.Me())) return Api.Error("Message not found.", 404);
                lock (s.Gate) return Api.Json(Messages.Participants(s, m));
            });
            g.MapGet("/Notification/LeaveGroup", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var m = Messages.Thread(s, ctx.QInt("NotificationId"));
                if (m == null || !Messages.Sees(m, me)) return Api.Error("Message not found.", 404);
                lock (s.Gate) m.Recipients.RemoveAll(r => r.UserId == me.Id);
                return Api.Json(true);
            });
            g.MapPost("/Notification/RemoveParticipantFromGroup", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
                var m = Messages.Thread(s, b.Int("NotificationID"));
                if (m == null || m.SenderId != me.Id) return Api.Error("Only the sender can change the participants.", 403);
                int n = 0;
                lock (s.Gate)
                    foreach (var r in (b.Get("recipientList") as JArray ?? new JArray()))
                        foreach (var (u, _) in Messages.Resolve(s, r.Str("ID", "id"), true, r.Str("studentId")))
                            n += m.Recipients.RemoveAll(x => x.UserId == u.Id);
                return Api.Json(n > 0);
            });
            g.MapPost("/Notification/SaveMessage", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
                var m = Messages.Thread(s, b.Int("NotificationId", "NotificationID"));
                if (m == null || m.SenderId != me.Id) return Api.Error("Only the sender can change the participants.", 403);
                var to = Recipients(s, b.Get("RecipientList") ?? b.Get("recipientList"), false);
                lock (s.Gate)
                {
                    var keep = to.Select(x => x.Item1.Id).ToHashSet();
                    m.Recipients.RemoveAll(r => !keep.Contains(r.UserId));
                    foreach (var (u, a) in to)
                        if (u.Id != me.Id && !m.Recipients.Any(r => r.UserId == u.Id)) m.Recipients.Add(new Recipient { UserId = u.Id, AthleteId = a?.Id });
                }
                return Api.Json(true);
            });

            // Compose: the filters, the user search and the three ways of sending.
            g.MapGet("/Notification/GetYearList", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); int current = me.DefaultYear ?? s.Data.Seasons.Max(x => x.Year);
                return Api.Json(s.Data.Seasons.Select(x => x.Year).Append(current).Distinct().OrderByDescending(y => y).Select(y => new { Key = $"{y}-{y + 1}", Value = y, IsSelected = y == current }).ToList());
            });
            g.MapGet("/Notification/GetPositionList", (HttpContext ctx) =>
                Api.Json(new[] { new { ID = 15, VT = "Head Coach" }, new { ID = 18, VT = "Assistant Coach" }, new { ID = 20, VT = "Athletic Trainer" }, new { ID = 16, VT = "Athletic Director" } }));
            g.MapGet("/Notification/GetSportList", (HttpContext ctx) =>
            {
                var s = ctx.S(); var schools = Ids(ctx.Q("schoolIdCsv")).ToHashSet(); int mode = ctx.QInt("ModeType");
                var sports = s.Data.Teams.Where(t => (schools.Count == 0 ? ctx.Me().SchoolIds.Contains(t.SchoolId) : schools.Contains(t.SchoolId))).Select(t => s.Sport(t.SportId)).Distinct()
                    .Where(x => (mode == (int)LorvaRel.Objects.Enums.ModeType.FineArts) == (x.ModeType == 2)).OrderBy(x => x.Name);
                // The app's mode asks for its sports (0) or its fine arts activities (1); Active marks an activity,
                // as the compose page tells them apart in a district of both.
                return Api.Json(sports.Select(x => new { ID = x.Id, SportName = x.Name, Gender = x.Gender, SportAbrv = x.Name.Substring(0, Math.Min(3, x.Name.Length)).ToUpperInvariant(), Active = x.ModeType == 2, SortOrder = x.Id, NCSA_ID = (object)null }).ToList());
            });
            g.MapGet("/Notification/GetLevelList", (HttpContext ctx) =>
            {
                var s = ctx.S(); var schools = Ids(ctx.Q("schoolIdCsv")).ToHashSet(); int sport = ctx.QInt("sportId");
                var levels = s.Data.Teams.Where(t => (schools.Count == 0 ? ctx.Me().SchoolIds.Contains(t.SchoolId) : schools.Contains(t.SchoolId)) && (sport <= 0 || t.SportId == sport)).Select(t => s.Level(t.LevelId)).Distinct().OrderBy(x => x.Id);
                return Api.Json(levels.Select(x => new { ID = x.Id, Name = x.Name }).ToList());
            });
            g.MapGet("/Notification/GetTeamList", (HttpContext ctx) =>
            {
                var s = ctx.S(); var schools = Ids(ctx.Q("schoolIdCsv")).ToHashSet(); int sport = ctx.QInt("sportId"), level = ctx.QInt("levelId");
                var teams = s.Data.Teams.Where(t => (schools.Count == 0 ? ctx.Me().SchoolIds.Contains(t.SchoolId) : schools.Contains(t.SchoolId)) && (sport <= 0 || t.SportId == sport) && (level <= 0 || t.LevelId == level));
                return Api.Json(teams.Select(t => new { ID = t.Id, TeamName = s.TeamTitle(t) }).ToList());
            });
            g.MapGet("/Notification/ComposeMessageUserList", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me();
                var schools = Ids(ctx.Q("schoolIdCsv")).ToHashSet(); int sport = ctx.QInt("sportId"), level = ctx.QInt("levelId"), team = ctx.QInt("teamId");
                var positions = Ids(ctx.Q("userTypeID")).ToHashSet(); var eligible = ctx.Q("isEligible");
                if (schools.Count == 0) schools = me.SchoolIds.ToHashSet();
                var teams = s.Data.Teams.Where(t => schools.Contains(t.SchoolId) && (sport <= 0 || t.SportId == sport) && (level <= 0 || t.LevelId == level) && (team <= 0 || t.Id == team)).Select(t => t.Id).ToHashSet();
                var list = new List<object>();
                list.AddRange(s.Data.Athletes.Where(a => a.TeamIds.Any(teams.Contains)
                        && (string.IsNullOrEmpty(eligible) || !bool.TryParse(eligible, out var e) || !e || a.Eligible))
                    .OrderBy(a => a.LastName).Select(a => ComposeAthlete(s, a)));
                list.AddRange(s.Data.Users.Where(u => u.Id != me.Id && Kinds.IsSchoolUser(u.Kind) && u.SchoolIds.Any(schools.Contains)
                        && (positions.Count == 0 || positions.Contains(u.UserType))
                        && (sport <= 0 || u.SportIds.Count == 0 || u.SportIds.Contains(sport)) && (team <= 0 || s.Team(team).CoachIds.Contains(u.Id) || u.SportIds.Count == 0))
                    .OrderBy(u => u.LastName).Select(u => ComposeUser(s, u)));
                return Api.Json(list);
            });
            // Version two compose: { title, details, sendType (0 direct, 1 group, 2 announcement), recipients }; answers the new message's number.
            g.MapPost("/Notification/ComposeMessage", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
                var to = Recipients(s, b.Get("recipients"), false);
                if (to.Count(x => x.Item1.Id != me.Id) == 0) return Api.Error("Please select at least one recipient.");
                if (string.IsNullOrWhiteSpace(b.Str("details"))) return Api.Error("Message is required.");
                int sendType = b.Int("sendType");
                var m = Messages.Create(s, me, b.Str("title"), b.Str("details"), sendType, sendType != 2, Messages.TypeGeneral, to);
                return Api.Json(m.Id);
            });
            // Version one: { typeID, sendType, title, details, recipients: [{ id }], SendToParent, SendToStudent }; the roster form names athletes.
            g.MapPost("/Notification/SendNewMessage", async Task<IResult> (HttpContext ctx) => await SendV1(ctx, false));
            g.MapPost("/Notification/SendNewMessageRoster", async Task<IResult> (HttpContext ctx) => await SendV1(ctx, true));
            g.MapGet("/Notification/GetNotificationType", () => Api.Json(Messages.Types));

            // Version one lists and counts.
            g.MapPost("/Notification/GetNotificationsByUserGuid", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
                int offset = b.Int("Offset"), size = b.Int("Pagesize", "PageSize"); if (size <= 0) size = 20;
                if (!b.Bool("IsMessage"))
                    return Api.Json(Messages.AlertsFor(s, me).Skip(offset).Take(size).Select(a => Messages.AlertItem(s, a)).ToList());
                int type = b.Int("NotificationType");
                return Api.Json(Messages.ListFor(s, me, false).Where(m => type <= 0 || m.MessageType == type).Skip(offset).Take(size).Select(m => Messages.Small(s, m, me)).ToList());
            });
            g.MapPost("/Notification/GetSentNotificationsByUserGuid", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
                int offset = b.Int("Offset"), size = b.Int("Pagesize", "PageSize"); if (size <= 0) size = 20;
                int type = b.Int("NotificationType"), kind = b.Int("MessageType");
                return Api.Json(Sent(s, me, type, kind).Skip(offset).Take(size).Select(m => Messages.Small(s, m, me)).ToList());
            });
            g.MapGet("/Notification/GetNotificationsCountByUserGuid", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = Who(ctx, "parameter1");
                if (!ctx.QBool("parameter2")) return Api.Json(Messages.AlertsFor(s, me).Count);
                int type = ctx.QInt("NotificationType");
                return Api.Json(Messages.ListFor(s, me, false).Count(m => type <= 0 || m.MessageType == type));
            });
            g.MapGet("/Notification/GetSentNotificationsCountByUserGuid", (HttpContext ctx) =>
                Api.Json(Sent(ctx.S(), Who(ctx, "parameter1"), ctx.QInt("NotificationType"), ctx.QInt("MessageType")).Count));
            // {user}/2: unread messages; {user}/3: unread notices (alerts).
            g.MapGet("/Notification/GetNewNotificationsCountByUserGuid/{user}", (HttpContext ctx, string user) =>
                Api.Json(Messages.ListFor(ctx.S(), ctx.Me(), false).Count(m => !Messages.IsRead(m, ctx.Me()))));
            g.MapGet("/Notification/GetNewNotificationsCountByUserGuid/{user}/{kind:int}", (HttpContext ctx, string user, int kind) =>
            {
                var s = ctx.S(); var me = ctx.Me();
                if (kind == 3) return Api.Json(Messages.AlertsFor(s, me).Count(a => !a.Read));
                return Api.Json(Messages.ListFor(s, me, false).Count(m => !Messages.IsRead(m, me)));
            });
            g.MapPost("/Notification/UpdateNotificationStatus/{**rest}", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
                // The first messenger's pages (NotificationStatus): 1 read, 2 delete; they take "success",
                // also when nothing was left to change (rows already read).
                int status = b.Int("Status");
                if (status < 1 || status > 2) return Api.Error("Unknown status.");
                Messages.SetStatus(s, me, status == 2 ? 3 : 1, Messages.IdList(b.Get("NotificationIDs")));
                return Api.Json("success");
            });

            // Alert details (game and practice) as the messenger opens them.
            g.MapGet("/Notification/GetAlertGameDetailByID", (HttpContext ctx) =>
            {
                var s = ctx.S(); var id = ctx.Q("GameID", "GameId");
                var x = int.TryParse(id, out var i) ? s.Data.Games.FirstOrDefault(v => v.Id == i) : Guid.TryParse(id, out var gu) ? s.Data.Games.FirstOrDefault(v => v.Guid == gu) : null;
                return x == null ? Results.NotFound() : Api.Json(Shapes.AlertGame(s, x, ctx.Me()));
            });
            g.MapGet("/Notification/GetAlertPracticeDetailByID", (HttpContext ctx) =>
            {
                var s = ctx.S(); var id = ctx.Q("PracticeId", "PracticeID");
                var x = int.TryParse(id, out var i) ? s.Data.Practices.FirstOrDefault(v => v.Id == i) : Guid.TryParse(id, out var gu) ? s.Data.Practices.FirstOrDefault(v => v.Guid == gu) : null;
                return x == null ? Results.NotFound() : Api.Json(Shapes.AlertPractice(s, x));
            });
        }

        /// <summary>The sent list of the first messenger (SentMessagePageModel): kind 1 one way, 2 two way.</summary>
        static List<Message> Sent(Store s, UserRecord me, int type, int kind) =>
            Messages.ListFor(s, me, true).Where(m => (type <= 0 || m.MessageType == type) && (kind <= 0 || m.TwoWay == (kind == 2))).ToList();

        static async Task<IResult> SendV1(HttpContext ctx, bool roster)
        {
            var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
            bool toParents = !roster || b.Bool("SendToParent");
            var to = Recipients(s, b.Get("recipients"), toParents);
            if (to.Count(x => x.Item1.Id != me.Id) == 0) return Api.Json("error");
            if (string.IsNullOrWhiteSpace(b.Str("details"))) return Api.Json("error");
            int type = b.Int("typeID") + 1;
            var m = Messages.Create(s, me, b.Str("title"), b.Str("details"), 2, false, type, to);
            return Api.Json(m.Id);
        }
    }
}
