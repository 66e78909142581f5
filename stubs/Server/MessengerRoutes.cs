// The backend stand-in: the parent API's messenger routes (MessengerEndpointPublic and the literal
// routes of the parent messenger pages) and the Account routes of the parent's version one inbox,
// alerts, replies to a coach and notification settings. The messages live in Messages, shared
// with the coach's Notification routes.
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class MessengerRoutes
    {
        const string FileExtensions = ".jpg,.jpeg,.png,.gif,.pdf,.doc,.docx,.xls,.xlsx,.txt,.csv,.mp4,.mov";
        const int MaxAttachmentBytes = 10 * 1024 * 1024;

        static async Task<JToken> BodyOrQuery(HttpContext ctx)
        {
            var b = ctx.Request.Method == "GET" ? new JObject() : await Api.Body(ctx);
            if (b is not JObject o) return b;
            foreach (var q in ctx.Request.Query)
                if (o.Get(q.Key) == null) o[q.Key] = q.Value.ToString();
            return o;
        }

        /// <summary>A setting of a parent for one of the students (NotifSetting in the app).</summary>
        static object Setting(Store s, UserRecord me, Athlete a)
        {
            var key = "student-" + a.MainItemId;
            var saved = me.NotificationSettings?[key] as JObject;
            var school = s.School(a.SchoolId); var team = a.TeamIds.Select(s.Team).FirstOrDefault(t => t != null);
            return new
            {
                ParentID = me.Guid, StudentMainItemID = a.MainItemId, StudentName = a.FullName, SchoolName = school?.Name,
                TeamID = team?.Id ?? 0, TeamName = team == null ? "" : s.TeamTitle(team), SchoolAddress = school == null ? "" : $"{school.Address}, {school.City}, {school.State} {school.Zip}",
                SendGameUpdate = saved == null || saved.Bool("SendGameUpdate"), SendGameScoreSummaryUpdate = saved == null || saved.Bool("SendGameScoreSummaryUpdate"),
            };
        }

        public static void Map(RouteGroupBuilder g)
        {
            // Messenger version two.
            g.MapPost("/messenger/MessageLists", async Task<IResult> (HttpContext ctx) => Api.Json(Messages.List(ctx.S(), ctx.Me(), await Api.Body(ctx), false)));
            g.MapPost("/messenger/SentMessageLists", async Task<IResult> (HttpContext ctx) => Api.Json(Messages.List(ctx.S(), ctx.Me(), await Api.Body(ctx), true)));
            g.MapGet("/messenger/MessageCounts", (HttpContext ctx) => Api.Json(Messages.Counts(ctx.S(), ctx.Me())));
            g.MapGet("/messenger/CheckMessengerVersionByUserGUID", (HttpContext ctx) => Api.Json(ctx.Me().MessengerVersion));
            g.MapGet("/messenger/MaxAttachmentFileSize", () => Api.Json(MaxAttachmentBytes));
            g.MapGet("/messenger/GetFileExtension", () => Api.Json(FileExtensions));
            g.MapGet("/messenger/MessageDetails", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var m = Messages.Thread(s, ctx.QInt("NotificationId"));
                if (m == null || !Messages.Sees(m, me)) return Api.Error("Message not found.", 404);
                Messages.MarkRead(s, m, me, true);
                return Api.Json(Messages.Detail(s, m, me));
            });
            // { notificationID, accountid, messageText, thisAccountType, IsGroup, AttachmentCount, senderID }: answers the reply's number.
            g.MapPost("/messenger/MessageReply", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
                var (reply, refusal) = Messages.TryReply(s, me, b.Int("notificationID"), b.Str("messageText"), b.Str("senderID"));
                return reply == null ? Api.Error(refusal) : Api.Json(reply.Id);
            });
            g.MapPost("/messenger/UploadAttachment", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); int id = ctx.QInt("NotificationID", "NotificationId");
                if (Messages.Find(s, id) == null) return Api.Error("Message not found.", 404);
                var (files, _) = await Api.Files(ctx);
                if (files.Count == 0) return Api.Error("No file was sent.");
                if (files.Any(f => (long)f["size"] > MaxAttachmentBytes)) return Api.Error("The file is larger than the allowed size.");
                Messages.SaveAttachments(s, id, me, files);
                return Api.Json(true);
            });
            g.MapGet("/messenger/GetAttachments", (HttpContext ctx) => Messages.AttachmentFile(ctx.S(), ctx.QInt("NotificationId"), ctx.Q("fileName")));
            g.MapGet("/messenger/GetFullAttachmentListByNotificationID", (HttpContext ctx) =>
            {
                var s = ctx.S(); var m = Messages.Thread(s, ctx.QInt("NotificationId"));
                if (m == null) return Api.Json(new object[0]);
                var ids = new[] { m.Id }.Concat(Messages.RepliesFor(m, ctx.Me()).Select(r => r.Id));
                return Api.Json(ids.SelectMany(i => Messages.AttachmentsOf(s, i)).Select(Messages.Attachment).ToList());
            });
            g.MapGet("/messenger/GetRecipientAttachmentCount", (HttpContext ctx) => Api.Json(Messages.RecipientAttachmentCount(ctx.S(), ctx.Me(), ctx.QInt("NotificationId"))));
            g.MapGet("/messenger/EditParticipantList", (HttpContext ctx) =>
            {
                var s = ctx.S(); var m = Messages.Thread(s, ctx.QInt("NotificationId"));
                if (m == null || !Messages.Sees(m, ctx.Me())) return Api.Error("Message not found.", 404);
                lock (s.Gate) return Api.Json(Messages.Participants(s, m));
            });
            g.MapGet("/messenger/LeaveGroup", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var m = Messages.Thread(s, ctx.QInt("NotificationId"));
                if (m == null || !Messages.Sees(m, me)) return Api.Error("Message not found.", 404);
                lock (s.Gate) m.Recipients.RemoveAll(r => r.UserId == me.Id);
                return Api.Json(true);
            });
            g.MapGet("/messenger/UpdateMessageThread", (HttpContext ctx) =>
                Messages.ThreadOption(ctx.S(), ctx.Me(), ctx.QInt("NotificationId"), ctx.QInt("MessageThreadOptions")));
            g.MapPost("/messenger/UpdateMultipleMessageThreadForArchived", async (HttpContext ctx) =>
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
            // { UserGuid, MessageType, MessageStatus, HasToRead, HasToUpdateAll, NotificationIDs: "12,15" }.
            g.MapPost("/messenger/UpdateMarkAsReadUnread", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
                bool read = b.Bool("HasToRead", "IsRead");
                var ids = b.Bool("HasToUpdateAll", "IsSelectAll") ? Messages.ListFor(s, me, false).Select(m => m.Id).ToList() : Messages.IdList(b.Get("NotificationIDs") ?? b.Get("MessagesId")).ToList();
                return Api.Json(Messages.SetStatus(s, me, read ? 1 : 2, ids) > 0);
            });

            // Version one inbox and alerts: isMessage true gives the messages, false the game and practice alerts.
            g.MapMethods("/Account/GetNotificationsByParentID", new[] { "GET", "POST" }, async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await BodyOrQuery(ctx);
                int offset = b.Int("Offset", "offset", "skip"), size = b.Int("PageSize", "Pagesize", "pageSize", "Limit", "take"); if (size <= 0) size = 500;
                bool isMessage = b.Get("isMessage") == null && b.Get("IsMessage") == null || b.Bool("isMessage", "IsMessage");
                if (!isMessage)
                    return Api.Json(Messages.AlertsFor(s, me).Skip(offset).Take(size).Select(a => Messages.AlertItem(s, a)).ToList());
                return Api.Json(Messages.ListFor(s, me, false).Skip(offset).Take(size).Select(m => Messages.Small(s, m, me)).ToList());
            });
            g.MapMethods("/Account/GetSentNotificationsByParentID", new[] { "GET", "POST" }, async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await BodyOrQuery(ctx);
                int offset = b.Int("Offset", "offset", "skip"), size = b.Int("PageSize", "Pagesize", "pageSize", "Limit", "take"); if (size <= 0) size = 500;
                // The parent's sent items are his replies, each under the thread it answers.
                List<Dictionary<string, object>> list;
                lock (s.Gate)
                    list = s.Messages.SelectMany(m => m.Replies.Where(r => r.SenderId == me.Id).Select(r => (m, r))).OrderByDescending(x => x.r.Sent)
                        .Select(x =>
                        {
                            var d = Messages.Small(s, x.m, me);
                            d["NotificationID"] = x.r.Id; d["NotifID"] = x.r.Id; d["ID"] = x.r.Id; d["ParentNotificationID"] = x.m.Id;
                            d["Title"] = "RE: " + x.m.Subject; d["Details"] = x.r.Body; d["DateCreated"] = x.r.Sent;
                            d["IsRead"] = true; d["IsNew"] = false; d["CreatedByUser"] = me.FullName; d["CreatedByEmail"] = me.Email;
                            var to = s.UserById(x.r.ToUserId ?? x.m.SenderId);
                            d["ToUser"] = to?.FullName; d["receiverName"] = to?.FullName; d["receiverEmail"] = to?.Email;
                            d["HasAttachment"] = Messages.AttachmentsOf(s, x.r.Id).Any();
                            return d;
                        }).Skip(offset).Take(size).ToList();
                return Api.Json(list);
            });
            g.MapMethods("/Account/GetNewNotificationsCountByUserGuid", new[] { "GET", "POST" }, (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me();
                return Api.Json(Messages.ListFor(s, me, false).Count(m => !Messages.IsRead(m, me)) + Messages.AlertsFor(s, me).Count(a => !a.Read));
            });
            // Status 1 read, 2 unread, 3 deleted; the numbers in NotificationIDs (or NotificationId).
            g.MapMethods("/Account/UpdateNotificationStatus", new[] { "GET", "POST" }, async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await BodyOrQuery(ctx);
                var list = b as JArray;
                int status = list != null ? 1 : b.Int("Status", "status");
                if (status == 0) status = 1;
                IEnumerable<int> ids = list != null
                    ? list.Select(x => x.Type == JTokenType.Object ? x.Int("NotificationID", "NotifID", "ID") : int.TryParse(x.ToString(), out var i) ? i : 0).ToList()
                    : Messages.IdList(b.Get("NotificationIDs") ?? b.Get("NotificationId") ?? b.Get("NotificationID"));
                if (list != null && list.FirstOrDefault() is JObject first && first.Get("Status") != null) status = first.Int("Status");
                return Api.Json(Messages.SetStatus(s, me, status, ids) > 0);
            });
            g.MapGet("/Account/GetNotificationsAttachmentsbyNotificationID", (HttpContext ctx) =>
            {
                var s = ctx.S(); int id = ctx.QInt("NotificationID", "NotificationId", "notificationId");
                return Api.Json(Messages.AttachmentsOf(s, id).Select(a => new
                {
                    FileName = a.Str("FileName"), FilePath = "Account/GetNotificationAttachment?NotificationId=" + id + "&fileName=" + Uri.EscapeDataString(a.Str("FileName") ?? ""),
                    NotificationID = id, MIMEType = a.Str("MIMEType"), FileTitle = a.Str("FileTitle"),
                }).ToList());
            });
            g.MapGet("/Account/GetNotificationAttachment", (HttpContext ctx) => Messages.AttachmentFile(ctx.S(), ctx.QInt("NotificationID", "NotificationId", "notificationId"), ctx.Q("fileName", "FileName")));

            // Reply to a coach from the version one inbox: { subject, body, NotificationId, ParentId, DistrictGUID }; answers the reply's number as text.
            g.MapPost("/Account/SendReplyToCoach", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
                var m = Messages.Thread(s, b.Int("NotificationId", "NotificationID"));
                if (m == null || !Messages.Sees(m, me)) return Api.Text("Message not found.");
                if (string.IsNullOrWhiteSpace(b.Str("body"))) return Api.Text("Please enter a message.");
                if (!m.ThreadOpen) return Api.Text("This conversation has been closed.");
                var r = Messages.Reply(s, m, me, b.Str("body").Trim(), s.UserById(m.SenderId));
                return Api.Text(r.Id.ToString());
            });
            g.MapPost("/Account/SendReplyToCoachAttachment", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); int id = ctx.QInt("NotificationId", "NotificationID");
                if (Messages.Find(s, id) == null) return Api.Text("Message not found.");
                var (files, _) = await Api.Files(ctx);
                if (files.Count == 0) return Api.Text("No file was sent.");
                Messages.SaveAttachments(s, id, me, files);
                return Api.Text("Record Inserted");
            });

            // Notification settings per student (NotifSetting): read, and saved per student.
            g.MapGet("/Account/GetNotificationSettingByUserGuid", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me();
                return Api.Json(me.StudentIds.Select(s.Athlete).Where(a => a != null).Select(a => Setting(s, me, a)).ToList());
            });
            g.MapMethods("/Account/UpdateNotificationSettingsByParentIDAndMainItemID", new[] { "GET", "POST" }, async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await BodyOrQuery(ctx);
                var items = b is JArray arr ? arr.Children().ToList() : new List<JToken> { b };
                int n = 0;
                lock (s.Gate)
                {
                    me.NotificationSettings ??= new JObject();
                    foreach (var i in items)
                    {
                        int main = i.Int("StudentMainItemID", "MainItemID", "mainItemId");
                        var a = me.StudentIds.Select(s.Athlete).FirstOrDefault(x => x != null && x.MainItemId == main);
                        if (a == null) continue;
                        var key = "student-" + main;
                        var old = me.NotificationSettings[key] as JObject;
                        me.NotificationSettings[key] = new JObject
                        {
                            ["SendGameUpdate"] = i.Get("SendGameUpdate") != null ? i.Bool("SendGameUpdate") : old?.Bool("SendGameUpdate") ?? true,
                            ["SendGameScoreSummaryUpdate"] = i.Get("SendGameScoreSummaryUpdate") != null ? i.Bool("SendGameScoreSummaryUpdate") : old?.Bool("SendGameScoreSummaryUpdate") ?? true,
                        };
                        n++;
                    }
                }
                return n > 0 ? Api.Json(true) : Api.Error("Student not found.", 404);
            });
        }
    }
}
