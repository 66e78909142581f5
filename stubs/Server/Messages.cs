// The backend stand-in: the messages that the coach API (Notification/*) and the parent API
// (messenger/*, Account/...Notification...) share. One store: a message sent by a coach lands in
// each recipient's inbox, coach or parent; replies, read marks, stars, archive and the thread's
// open state are kept per message and per user. Game and practice alerts are made from the games'
// and practices' state (canceled, postponed, rescheduled) of the user's teams.
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class Messages
    {
        public const int TypeGeneral = 1;
        public const int TypeAthleticDepartment = 2;

        public static readonly object[] Types = { new { ID = TypeGeneral, Type = "General" }, new { ID = TypeAthleticDepartment, Type = "Athletic Department" } };

        /// <summary>A seeded message: { Id, SenderId, Subject, Body, SendType, TwoWay, TypeId, DaysAgo, RecipientIds, ReadBy, Replies: [{ SenderId, Body, DaysAgo, ToUserId }], Attachments: [{ NotificationAttachmentId, FileName, MIMEType, data (base64) }] }.</summary>
        public static Message FromSeed(Store s, JObject m)
        {
            var sent = DateTime.Now.AddDays(-m.Int("DaysAgo")).AddMinutes(-m.Int("MinutesAgo"));
            var sender = s.UserById(m.Int("SenderId"));
            var msg = new Message
            {
                Id = m.Int("Id"), SenderId = m.Int("SenderId"), Subject = m.Str("Subject"), Body = m.Str("Body"),
                SendType = m.Int("SendType"), TwoWay = m.Bool("TwoWay"), MessageType = m.Int("TypeId") == 0 ? TypeGeneral : m.Int("TypeId"),
                Sent = sent, DistrictId = sender?.DistrictId ?? 1, ThreadOpen = m.Get("ThreadOpen") == null || m.Bool("ThreadOpen"),
            };
            var read = (m.Get("ReadBy") as JArray ?? new JArray()).Select(x => (int)x).ToHashSet();
            foreach (var r in (m.Get("RecipientIds") as JArray ?? new JArray()).Select(x => (int)x))
                msg.Recipients.Add(new Recipient { UserId = r, Status = read.Contains(r) ? 1 : 0, ReadOn = read.Contains(r) ? sent : null });
            foreach (var r in (m.Get("Replies") as JArray ?? new JArray()).Children<JObject>())
                msg.Replies.Add(new Message
                {
                    Id = r.Int("Id") > 0 ? r.Int("Id") : msg.Id * 10 + msg.Replies.Count + 1, SenderId = r.Int("SenderId"), Body = r.Str("Body"),
                    Sent = DateTime.Now.AddDays(-r.Int("DaysAgo")).AddMinutes(-r.Int("MinutesAgo")), ParentMessageId = msg.Id,
                    ToUserId = r.Int("ToUserId") > 0 ? r.Int("ToUserId") : null, DistrictId = msg.DistrictId,
                });
            foreach (var a in (m.Get("Attachments") as JArray ?? new JArray()).Children<JObject>())
            {
                a["NotificationID"] = msg.Id; a["FileTitle"] ??= Path.GetFileNameWithoutExtension(a.Str("FileName")); a["CreatedDate"] = sent; a["CreatedBy"] = msg.SenderId;
                s.MessageAttachments.Add(a);
            }
            return msg;
        }

        /// <summary>A message or a reply by its notification id.</summary>
        public static Message Find(Store s, int id)
        {
            lock (s.Gate)
            {
                foreach (var m in s.Messages)
                {
                    if (m.Id == id) return m;
                    var r = m.Replies.FirstOrDefault(x => x.Id == id);
                    if (r != null) return r;
                }
            }
            return null;
        }

        /// <summary>The top message of a thread that a message or reply id names.</summary>
        public static Message Thread(Store s, int id)
        {
            var m = Find(s, id);
            if (m != null && m.ParentMessageId.HasValue) return Find(s, m.ParentMessageId.Value);
            return m;
        }

        public static bool Sees(Message m, UserRecord u) => m.SenderId == u.Id || m.Recipients.Any(r => r.UserId == u.Id && r.Status != 3);

        public static Recipient Rec(Message m, UserRecord u) => m.Recipients.FirstOrDefault(r => r.UserId == u.Id);

        /// <summary>Read: the sender has read his own message; a recipient once he opened it.</summary>
        public static bool IsRead(Message m, UserRecord u)
        {
            if (m.SenderId == u.Id) return !UnreadReplies(m, u);
            var r = Rec(m, u);
            return r != null && r.Status == 1 && !UnreadReplies(m, u);
        }

        static bool UnreadReplies(Message m, UserRecord u)
        {
            DateTime? seen;
            if (m.SenderId == u.Id) seen = SenderSeen.TryGetValue(m.Id, out var d) ? d : m.Sent;
            else seen = Rec(m, u)?.ReadOn;
            return RepliesFor(m, u).Any(x => x.SenderId != u.Id && (seen == null || x.Sent > seen));
        }

        /// <summary>When the sender last opened each of his threads.</summary>
        public static readonly Dictionary<int, DateTime> SenderSeen = new Dictionary<int, DateTime>();

        public static void MarkRead(Store s, Message m, UserRecord u, bool read)
        {
            lock (s.Gate)
            {
                if (m.SenderId == u.Id)
                {
                    if (read) SenderSeen[m.Id] = DateTime.Now; else SenderSeen[m.Id] = DateTime.MinValue;
                    return;
                }
                var r = Rec(m, u);
                if (r == null) return;
                r.Status = read ? 1 : 2;
                r.ReadOn = read ? DateTime.Now : null;
            }
        }

        /// <summary>
        /// The replies of a thread that a user sees: the sender sees all; a recipient sees his own,
        /// those addressed to him and those addressed to everyone (and, in a group, all of them).
        /// </summary>
        public static IEnumerable<Message> RepliesFor(Message m, UserRecord u) =>
            m.Replies.Where(x => m.SenderId == u.Id || m.IsGroup || x.SenderId == u.Id || x.ToUserId == u.Id || x.ToUserId == null).OrderBy(x => x.Sent);

        public static DateTime LastActivity(Message m, UserRecord u)
        {
            var last = RepliesFor(m, u).Select(x => x.Sent).DefaultIfEmpty(m.Sent).Max();
            return last > m.Sent ? last : m.Sent;
        }

        /// <summary>Who a recipient id of a compose request names: a user by id, guid or email, or an athlete whose guardians (and the athlete) get it.</summary>
        public static IEnumerable<(UserRecord User, Athlete Athlete)> Resolve(Store s, string id, bool toParents, string studentId = null)
        {
            if (string.IsNullOrWhiteSpace(id)) yield break;
            var u = s.UserByIdOrGuid(id) ?? s.UserByEmail(id);
            var a = s.AthleteByIdOrGuid(studentId ?? "");
            if (u != null)
            {
                yield return (u, a);
                yield break;
            }
            var athlete = s.AthleteByIdOrGuid(id);
            if (athlete != null && toParents)
                foreach (var g in athlete.GuardianIds.Select(s.UserById).Where(x => x != null))
                    yield return (g, athlete);
        }

        public static Message Create(Store s, UserRecord sender, string subject, string body, int sendType, bool twoWay, int typeId, IEnumerable<(UserRecord User, Athlete Athlete)> to)
        {
            var m = new Message
            {
                Id = s.NextId(), SenderId = sender.Id, Subject = subject ?? "", Body = body ?? "", SendType = sendType, TwoWay = twoWay,
                MessageType = typeId <= 0 ? TypeGeneral : typeId, DistrictId = sender.DistrictId, Sent = DateTime.Now,
            };
            foreach (var (u, a) in to)
            {
                if (u.Id == sender.Id || m.Recipients.Any(r => r.UserId == u.Id)) continue;
                m.Recipients.Add(new Recipient { UserId = u.Id, AthleteId = a?.Id });
            }
            lock (s.Gate) s.Messages.Add(m);
            return m;
        }

        public static Message Reply(Store s, Message thread, UserRecord from, string text, UserRecord to)
        {
            var r = new Message
            {
                Id = s.NextId(), SenderId = from.Id, Body = text, Subject = thread.Subject, ParentMessageId = thread.Id, Sent = DateTime.Now,
                DistrictId = thread.DistrictId, ToUserId = to == null || to.Id == thread.SenderId && from.Id == thread.SenderId ? null : to.Id,
            };
            lock (s.Gate)
            {
                thread.Replies.Add(r);
                // The thread comes back to the top of the others' inboxes, unread.
                foreach (var rec in thread.Recipients.Where(x => x.UserId != from.Id && (r.ToUserId == null || r.ToUserId == x.UserId || thread.IsGroup)))
                {
                    if (rec.Status == 3) continue;
                    rec.Status = 2; rec.ReadOn = rec.ReadOn ?? thread.Sent;
                }
                if (from.Id != thread.SenderId) SenderSeen.TryAdd(thread.Id, thread.Sent);
                thread.ArchivedBy.Clear();
            }
            return r;
        }

        /// <summary>The messages a user sees in a list (inbox: received; sent: his own).</summary>
        public static List<Message> ListFor(Store s, UserRecord u, bool sent)
        {
            lock (s.Gate)
                return s.Messages.Where(m => sent ? m.SenderId == u.Id : m.Recipients.Any(r => r.UserId == u.Id && r.Status != 3))
                    .OrderByDescending(m => LastActivity(m, u)).ToList();
        }

        /// <summary>The other party of a message for a user: the sender, or for the sender his one recipient (himself for a group).</summary>
        public static UserRecord Counterpart(Store s, Message m, UserRecord u)
        {
            if (m.SenderId != u.Id) return s.UserById(m.SenderId);
            return m.Recipients.Count == 1 ? s.UserById(m.Recipients[0].UserId) : u;
        }

        public static IEnumerable<JObject> AttachmentsOf(Store s, int notificationId)
        {
            lock (s.Gate) return s.MessageAttachments.Where(a => a.Int("NotificationID") == notificationId).ToList();
        }

        public static object Attachment(JObject a) => new
        {
            NotificationAttachmentId = a.Int("NotificationAttachmentId"), NotificationID = a.Int("NotificationID"), FileTitle = a.Str("FileTitle"),
            FileName = a.Str("FileName"), MIMEType = a.Str("MIMEType"), CreatedDate = a.Date("CreatedDate"), CreatedBy = a.Int("CreatedBy"),
            FilePath = "Notification/GetAttachments?NotificationId=" + a.Int("NotificationID") + "&fileName=" + Uri.EscapeDataString(a.Str("FileName") ?? ""),
        };

        public static void SaveAttachments(Store s, int notificationId, UserRecord by, IEnumerable<JObject> files)
        {
            lock (s.Gate)
                foreach (var f in files)
                {
                    var name = f.Str("fileName") ?? "file";
                    var mime = f.Str("contentType");
                    if (string.IsNullOrEmpty(mime) || mime == "application/octet-stream" || mime == "image/jpeg") mime = Api.MimeOf(name) == "application/octet-stream" ? mime ?? "application/octet-stream" : Api.MimeOf(name);
                    s.MessageAttachments.Add(new JObject
                    {
                        ["NotificationAttachmentId"] = s.NextId(), ["NotificationID"] = notificationId, ["FileTitle"] = Path.GetFileNameWithoutExtension(name),
                        ["FileName"] = name, ["MIMEType"] = mime, ["CreatedDate"] = DateTime.Now, ["CreatedBy"] = by.Id, ["data"] = f["data"],
                    });
                }
        }

        public static IResult AttachmentFile(Store s, int notificationId, string fileName)
        {
            JObject a;
            lock (s.Gate)
                a = s.MessageAttachments.FirstOrDefault(x => x.Int("NotificationID") == notificationId && string.Equals(x.Str("FileName"), fileName, StringComparison.OrdinalIgnoreCase))
                    ?? s.MessageAttachments.FirstOrDefault(x => x.Int("NotificationID") == notificationId && fileName == null);
            if (a == null) return Results.NotFound();
            return Results.File(Convert.FromBase64String(a.Str("data") ?? ""), a.Str("MIMEType") ?? "application/octet-stream", a.Str("FileName"));
        }

        /// <summary>An item of the messenger (version two) lists, UserMessage in the app.</summary>
        public static object UserMessage(Store s, Message m, UserRecord u)
        {
            var sender = s.UserById(m.SenderId);
            var other = Counterpart(s, m, u);
            bool hasFiles = AttachmentsOf(s, m.Id).Any() || m.Replies.Any(r => AttachmentsOf(s, r.Id).Any());
            var last = RepliesFor(m, u).LastOrDefault();
            return new Dictionary<string, object>
            {
                ["NotificationId"] = m.Id, ["messsageTypeID"] = m.MessageType, ["historyId"] = last?.Id, ["Subject"] = m.Subject, ["Details"] = last?.Body ?? m.Body,
                ["IsGroupMessage"] = m.IsGroup, ["SentDate"] = LastActivity(m, u).ToString("MM/dd/yyyy h:mm tt", System.Globalization.CultureInfo.InvariantCulture), ["SenderName"] = m.SenderId == u.Id ? (m.IsGroup ? $"{m.Recipients.Count} recipients" : other?.FullName) : sender?.FullName,
                ["senderID"] = other?.Guid.ToString(), ["IsMessageRead"] = IsRead(m, u), ["IsAttachmentAvailable"] = hasFiles,
                ["isTwoWayCommunicationEnabled"] = m.TwoWay, ["isShowDetailUI"] = true, ["isPracticeSchedule"] = false, ["IsGameSchedule"] = m.GameId.HasValue,
                ["PracticeEventGUID"] = Guid.Empty, ["GameGUID"] = m.GameId.HasValue ? s.Data.Games.FirstOrDefault(g => g.Id == m.GameId)?.Guid ?? Guid.Empty : Guid.Empty,
                ["IsStarred"] = m.StarredBy.Contains(u.Id), ["IsClosed"] = !m.ThreadOpen, ["IsArchived"] = m.ArchivedBy.Contains(u.Id),
                ["DistrictGuid"] = s.District(m.DistrictId)?.Guid,
            };
        }

        /// <summary>An item of the version one lists (NotificationSmall, NotificationSmallMobile, NotificationMini in the app). A message has
        /// no description of its own (an alert's tells its game's or practice's change, AlertItem): its words are Details, and the app shows
        /// a NotificationDescription only where one is given.</summary>
        public static Dictionary<string, object> Small(Store s, Message m, UserRecord u)
        {
            var sender = s.UserById(m.SenderId);
            var rec = Rec(m, u);
            var athlete = rec?.AthleteId.HasValue == true ? s.Athlete(rec.AthleteId.Value) : null;
            bool read = IsRead(m, u);
            return new Dictionary<string, object>
            {
                ["NotificationID"] = m.Id, ["NotifID"] = m.Id, ["ID"] = m.Id, ["RecordID"] = m.Guid, ["TypeID"] = m.MessageType,
                ["Type"] = m.MessageType == TypeAthleticDepartment ? "Athletic Department" : "General", ["Title"] = m.Subject, ["Details"] = m.Body,
                ["DateCreated"] = m.Sent, ["IsRead"] = read, ["IsNew"] = !read, ["CreatedByUser"] = sender?.FullName, ["CreatedByEmail"] = sender?.Email,
                ["DistrictGuid"] = s.District(m.DistrictId)?.Guid, ["EnableTwoWayCommunication"] = m.TwoWay, ["IsMessageThreadClosed"] = !m.ThreadOpen,
                ["StudentID"] = athlete?.Guid.ToString() ?? "", ["AthleteMainItemID"] = athlete?.MainItemId ?? 0, ["ToAthlete"] = athlete?.FullName ?? "",
                ["MessageType"] = m.MessageType == TypeAthleticDepartment ? "Athletic Department" : "General", ["NotificationDescription"] = "", ["GameId"] = m.GameId ?? 0, ["PracticeId"] = 0,
                ["RecipientCount"] = m.Recipients.Count, ["ReadCount"] = m.Recipients.Count(r => r.Status == 1),
                ["HasAttachment"] = AttachmentsOf(s, m.Id).Any(),
            };
        }

        /// <summary>The thread as the detail page shows it (GroupMessageDetail in the app): the message, then the replies the user sees.</summary>
        public static List<object> Detail(Store s, Message m, UserRecord u)
        {
            var list = new List<object>();
            object Item(Message x, bool first)
            {
                var by = s.UserById(x.SenderId);
                var files = AttachmentsOf(s, x.Id).Select(Attachment).ToList();
                return new
                {
                    ID = x.Id, Title = first ? m.Subject : "", Details = x.Body, DateCreated = x.Sent.ToString("MM/dd/yyyy h:mm tt", System.Globalization.CultureInfo.InvariantCulture), Name = by?.FullName,
                    SenderType = x.SenderId == u.Id ? "Author" : by != null && Kinds.IsSchoolUser(by.Kind) ? "SchoolHead" : "Parent",
                    FileName = files.Count > 0 ? ((dynamic)files[0]).FileName : null, FileTitle = files.Count > 0 ? ((dynamic)files[0]).FileTitle : null,
                    AttachmentList = files, IsCloseThreadEnabled = m.TwoWay && m.SenderId == u.Id,
                    SenderGuid = by?.Guid, IsTwoWay = m.TwoWay,
                };
            }
            lock (s.Gate)
            {
                list.Add(Item(m, true));
                foreach (var r in RepliesFor(m, u)) list.Add(Item(r, false));
            }
            return list;
        }

        public static object Counts(Store s, UserRecord u)
        {
            var inbox = ListFor(s, u, false).Concat(ListFor(s, u, true).Where(m => m.Replies.Count > 0)).Distinct().Where(m => !IsRead(m, u) && !m.ArchivedBy.Contains(u.Id)).ToList();
            int direct = inbox.Count(m => !m.IsAnnouncement && !m.IsGroup), group = inbox.Count(m => !m.IsAnnouncement && m.IsGroup), ann = inbox.Count(m => m.IsAnnouncement);
            int alerts = AlertsFor(s, u).Count(a => !a.Read);
            // A school user's injury alerts are the open injuries of his teams' athletes, his treatment alerts their treatments of
            // today (in US Central time, as the app dates a treatment).
            var today = TimeZoneInfo.ConvertTimeBySystemTimeZoneId(DateTime.UtcNow, "US/Central").Date;
            var teams = Kinds.IsSchoolUser(u.Kind) ? s.TeamsOf(u).Select(t => t.Id).ToHashSet() : new HashSet<int>();
            var athletes = s.Data.Athletes.Where(a => a.TeamIds.Any(teams.Contains)).Select(a => a.Id).ToHashSet();
            int injuries, treatments;
            lock (s.Gate)
            {
                injuries = s.Injuries.Count(i => athletes.Contains(i.Int("AthleteID")) && i.Bool("IsOpen"));
                treatments = s.Treatments.Count(t => athletes.Contains(t.Int("AthleteId")) && t.Date("TreatmentDate")?.Date == today);
            }
            return new
            {
                AllMessagesCount = direct + group, DirectMessageCount = direct, GroupMessageCount = group, AllAnnouncementsCount = ann,
                Alerts = alerts, InjuryAlerts = injuries, TreatmentAlerts = treatments, TotalUnreadAlerts = ann + alerts, TotalUnread = direct + group + ann,
            };
        }

        /// <summary>
        /// The version two list request of the coach (Notification/MessageLists) or the parent
        /// (messenger/MessageLists); sent is the SentMessageLists form.
        /// </summary>
        public static object List(Store s, UserRecord u, JToken b, bool sent)
        {
            int page = Math.Max(1, b.Int("pageNumber", "PageNumber")), rows = b.Int("Rows", "PageSize", "Limit");
            if (rows <= 0) rows = 20;
            int type = b.Int("MessageType"), status = b.Int("MessageStatus", "StatusType");
            int category = b.Int("MessageFilterType", "MessageCatogoryType", "Filter");
            bool starred = b.Bool("IsStarred", "HasToGetStarredMessages"), closed = b.Bool("IsClosed", "HasToGetClosedMessages"), archived = b.Bool("IsArchived", "HasToGetArchivedMessages");
            var text = b.Str("SearchMessageText", "SearchMessage", "Id") ?? "";
            var from = b.Date("FromDate", "StartingDate"); var to = b.Date("ToDate", "EndingDate");
            var items = (sent ? ListFor(s, u, true).Concat(Kinds.IsSchoolUser(u.Kind) ? new List<Message>() : ListFor(s, u, false).Where(m => m.Replies.Any(r => r.SenderId == u.Id))).ToList() : ListFor(s, u, false).Concat(ListFor(s, u, true).Where(m => m.Replies.Count > 0)).Distinct().OrderByDescending(m => LastActivity(m, u)).ToList())
                .Where(m => (category == 1 ? m.IsAnnouncement : sent || !m.IsAnnouncement)
                    && (type <= 0 || type == 3 || (type == 1 ? !m.IsGroup : type == 2 ? m.IsGroup : true))
                    && (status <= 0 || (status == 1 ? IsRead(m, u) : !IsRead(m, u)))
                    && (!starred || m.StarredBy.Contains(u.Id)) && (!closed || !m.ThreadOpen) && archived == m.ArchivedBy.Contains(u.Id)
                    && (from == null || LastActivity(m, u).Date >= from.Value.Date) && (to == null || m.Sent.Date <= to.Value.Date)
                    && (text.Length == 0 || (m.Subject ?? "").Contains(text, StringComparison.OrdinalIgnoreCase) || (m.Body ?? "").Contains(text, StringComparison.OrdinalIgnoreCase)
                        || (s.UserById(m.SenderId)?.FullName ?? "").Contains(text, StringComparison.OrdinalIgnoreCase)
                        || m.Recipients.Any(r => (s.Athlete(r.AthleteId ?? 0)?.FullName ?? "").Contains(text, StringComparison.OrdinalIgnoreCase) || (s.Athlete(r.AthleteId ?? 0)?.SID ?? "") == text)))
                .ToList();
            return new { TotalMessage = items.Count, UserMessages = items.Skip((page - 1) * rows).Take(rows).Select(m => UserMessage(s, m, u)).ToList() };
        }

        /// <summary>Thread options: 0 star, 1 close (or open again), 2 archive; each toggles.</summary>
        public static IResult ThreadOption(Store s, UserRecord me, int id, int option)
        {
            var m = Thread(s, id);
            if (m == null || !Sees(m, me)) return Api.Error("Message not found.", 404);
            lock (s.Gate)
            {
                switch (option)
                {
                    case 0:
                        if (!m.StarredBy.Remove(me.Id)) m.StarredBy.Add(me.Id);
                        break;
                    case 1:
                        if (m.SenderId != me.Id && !Kinds.IsSchoolUser(me.Kind)) return Api.Error("Only the sender can close this thread.", 403);
                        m.ThreadOpen = !m.ThreadOpen;
                        break;
                    case 2:
                        if (!m.ArchivedBy.Remove(me.Id)) m.ArchivedBy.Add(me.Id);
                        break;
                    default:
                        return Api.Error("Unknown thread option.");
                }
            }
            return Api.Json(true);
        }

        /// <summary>A reply of a user to a thread; null with the refusal when the thread takes none.</summary>
        public static (Message Reply, string Refusal) TryReply(Store s, UserRecord me, int id, string text, string recipient)
        {
            var m = Thread(s, id);
            if (m == null || !Sees(m, me)) return (null, "Message not found.");
            if (string.IsNullOrWhiteSpace(text)) return (null, "Please enter a message.");
            if (!m.ThreadOpen) return (null, "This conversation has been closed.");
            if (!m.TwoWay && m.SenderId != me.Id) return (null, "Replies are not allowed for this message.");
            var to = s.UserByIdOrGuid(recipient ?? "");
            if (m.SenderId != me.Id) to = s.UserById(m.SenderId);
            return (Reply(s, m, me, text.Trim(), to), null);
        }

        /// <summary>The counts of the message settings page (GetRecipientAttachmentCountModel): recipients and files of the thread.</summary>
        public static object RecipientAttachmentCount(Store s, UserRecord u, int id)
        {
            var m = Thread(s, id);
            if (m == null || !Sees(m, u)) return new { RecipientsCount = 0, AttachmentsCount = 0, Message = "Message not found." };
            var ids = new[] { m.Id }.Concat(RepliesFor(m, u).Select(r => r.Id));
            return new { RecipientsCount = m.Recipients.Count(r => r.Status != 3), AttachmentsCount = ids.Sum(i => AttachmentsOf(s, i).Count()), Message = (string)null };
        }

        /// <summary>The participants of a message as the participant pages read them (ComposeMessageUserModel).</summary>
        public static List<object> Participants(Store s, Message m)
        {
            var list = new List<object>();
            // A thread to parents is kept on the roster: the sender's teams' athletes and those its recipients stand for, each
            // row selected when a guardian of that athlete is a participant (RecipientType "parent").
            var on = m.Recipients.Where(r => r.Status != 3).ToList();
            if (on.Any(r => s.UserById(r.UserId) is UserRecord p && Kinds.IsPublicUser(p.Kind)))
            {
                bool For(Recipient r, Athlete a) => a.GuardianIds.Contains(r.UserId) && (r.AthleteId == null || r.AthleteId == a.Id);
                var roster = s.TeamsOf(s.UserById(m.SenderId)).SelectMany(t => s.AthletesOfTeam(t.Id)).Concat(s.Data.Athletes.Where(a => on.Any(r => For(r, a))));
                foreach (var a in roster.Distinct().OrderBy(a => a.LastName).ThenBy(a => a.FirstName))
                {
                    var row = JObject.FromObject(NotificationRoutes.ComposeAthlete(s, a));
                    var r = on.FirstOrDefault(x => For(x, a));
                    row["RecipientType"] = "parent"; row["IsSelected"] = false; row["IsParentSelected"] = r != null; row["IsRead"] = r?.Status == 1; row["ReadOn"] = r?.ReadOn;
                    list.Add(row);
                }
                return list;
            }
            foreach (var r in on)
            {
                var u = s.UserById(r.UserId);
                if (u == null) continue;
                var a = r.AthleteId.HasValue ? s.Athlete(r.AthleteId.Value) : null;
                bool parent = Kinds.IsPublicUser(u.Kind);
                list.Add(new
                {
                    ID = u.Guid.ToString(), Email = u.Email, Name = u.FullName, AppInstalled = !string.IsNullOrEmpty(u.DeviceToken), SportNames = "", SchoolNames = a != null ? s.School(a.SchoolId)?.Name : "",
                    Grade = a?.Grade.ToString() ?? "", Gender = a?.Gender ?? "", ParentAppInstalled = parent && !string.IsNullOrEmpty(u.DeviceToken), ParentName = parent ? u.FullName : "",
                    Guardian_1_Email = parent ? u.Email : "", Guardian_2_Email = "", MainItem_ID = a?.MainItemId ?? 0, ParentId = parent ? u.Guid.ToString() : "",
                    Assignment = a != null ? a.FullName : "", NotificationStatus = string.IsNullOrEmpty(u.DeviceToken) ? "email" : "mobile", Type = parent ? "Roster" : "Employee",
                    RecipientType = parent ? "parent" : "staff", IsSelected = true, IsParentSelected = parent, IsRead = r.Status == 1, ReadStatus = r.Status == 1 ? "Read" : "Unread", ReadOn = r.ReadOn,
                });
            }
            return list;
        }

        public class Alert
        {
            public string Key; public bool Read; public Game Game; public Practice Practice; public string Title; public string Details; public DateTime Date;
        }

        /// <summary>Game and practice alerts of a user's teams, made from their state.</summary>
        public static List<Alert> AlertsFor(Store s, UserRecord u)
        {
            var teams = s.TeamsOf(u).Select(t => t.Id).ToHashSet();
            var list = new List<Alert>();
            lock (s.Gate)
            {
                foreach (var g in s.Data.Games.Where(g => teams.Contains(g.TeamId) && (g.Canceled || g.Postponed || !string.IsNullOrEmpty(g.RescheduledMessage))))
                {
                    var t = s.Team(g.TeamId);
                    string what = g.Canceled ? "Canceled" : g.Postponed ? "Postponed" : "Rescheduled";
                    string key = $"g{g.Id}-{what}";
                    list.Add(new Alert
                    {
                        Key = key, Read = s.ReadAlerts.Contains(u.Id + ":" + key), Game = g, Date = g.Start,
                        Title = $"Game {what}: {s.TeamTitle(t)} vs {g.Opponent}",
                        Details = $"{s.School(t.SchoolId).Name} {s.TeamTitle(t)} vs {g.Opponent} on {g.Start:MM/dd/yyyy h:mm tt} is {what.ToLowerInvariant()}." + (string.IsNullOrEmpty(g.RescheduledMessage) ? "" : " " + g.RescheduledMessage),
                    });
                }
                foreach (var p in s.Data.Practices.Where(p => teams.Contains(p.TeamId) && p.Canceled))
                {
                    var t = s.Team(p.TeamId);
                    string key = $"p{p.Id}-Canceled";
                    list.Add(new Alert
                    {
                        Key = key, Read = s.ReadAlerts.Contains(u.Id + ":" + key), Practice = p, Date = p.Start,
                        Title = $"Practice Canceled: {s.TeamTitle(t)}", Details = $"{s.School(t.SchoolId).Name} {s.TeamTitle(t)} practice on {p.Start:MM/dd/yyyy h:mm tt} is canceled.",
                    });
                }
            }
            return list.Where(a => !s.DeletedAlerts.Contains(u.Id + ":" + a.Key)).OrderByDescending(a => a.Date).ToList();
        }

        /// <summary>An alert's number: stable for its game or practice and change.</summary>
        public static int AlertId(Alert a) => (a.Game != null ? 800000000 + a.Game.Id * 10 : 900000000 + a.Practice.Id * 10) + (a.Key.EndsWith("Canceled") ? 1 : a.Key.EndsWith("Postponed") ? 2 : 3);

        /// <summary>The app's alert types (AlertPageModel): 1 to 5 a game's (2 rescheduled, 3 canceled, 4 postponed), 14 and 15 a practice's (15 canceled).</summary>
        public static int AlertType(Alert a) => a.Game == null ? 15 : a.Key.EndsWith("Canceled") ? 3 : a.Key.EndsWith("Postponed") ? 4 : 2;

        public static Dictionary<string, object> AlertItem(Store s, Alert a)
        {
            var t = s.Team(a.Game?.TeamId ?? a.Practice.TeamId);
            return new Dictionary<string, object>
            {
                ["NotificationID"] = AlertId(a), ["NotifID"] = AlertId(a), ["ID"] = AlertId(a), ["RecordID"] = a.Game?.Guid ?? a.Practice.Guid, ["TypeID"] = AlertType(a),
                ["Type"] = a.Game != null ? "Game Alert" : "Practice Alert", ["Title"] = a.Title, ["Details"] = a.Details, ["NotificationDescription"] = a.Details,
                ["DateCreated"] = a.Date.ToString("MM/dd/yyyy h:mm tt", System.Globalization.CultureInfo.InvariantCulture), ["IsRead"] = a.Read, ["IsNew"] = !a.Read, ["CreatedByUser"] = s.School(t.SchoolId).Name, ["CreatedByEmail"] = "",
                ["GameId"] = a.Game?.Id ?? 0, ["GameGuid"] = a.Game?.Guid, ["PracticeId"] = a.Practice?.Id ?? 0, ["PracticeGuid"] = a.Practice?.Guid,
                ["IsGameSchedule"] = a.Game != null, ["isPracticeSchedule"] = a.Practice != null, ["TeamID"] = t.Id, ["TeamName"] = s.TeamTitle(t),
                ["DistrictGuid"] = s.District(s.School(t.SchoolId).DistrictId)?.Guid, ["MessageType"] = 6, ["EnableTwoWayCommunication"] = false,
                ["StudentID"] = "", ["AthleteMainItemID"] = 0, ["ToAthlete"] = "", ["IsMessageThreadClosed"] = true,
            };
        }

        /// <summary>Marks messages or alerts (by their numbers) read (1), unread (2) or deleted (3) for a user.</summary>
        public static int SetStatus(Store s, UserRecord u, int status, IEnumerable<int> ids)
        {
            int n = 0;
            var alerts = AlertsFor(s, u).ToDictionary(AlertId);
            foreach (var id in ids)
            {
                if (alerts.TryGetValue(id, out var a))
                {
                    lock (s.Gate) { if (status == 3) s.DeletedAlerts.Add(u.Id + ":" + a.Key); else if (status == 1) s.ReadAlerts.Add(u.Id + ":" + a.Key); else s.ReadAlerts.Remove(u.Id + ":" + a.Key); }
                    n++;
                    continue;
                }
                var m = Thread(s, id);
                if (m == null || !Sees(m, u)) continue;
                if (status == 3)
                {
                    lock (s.Gate) { var r = Rec(m, u); if (r != null) r.Status = 3; }
                }
                else MarkRead(s, m, u, status == 1);
                n++;
            }
            return n;
        }

        public static IEnumerable<int> IdList(JToken t)
        {
            if (t is JArray a) return a.Select(x => int.TryParse(x.ToString(), out var i) ? i : 0).Where(i => i > 0).ToList();
            return (t?.ToString() ?? "").Split(new[] { ',', ' ', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.TryParse(x, out var i) ? i : 0).Where(i => i > 0).ToList();
        }
    }
}
