// The backend stand-in: the server's in-memory state, loaded at start from seed.json beside the
// program. These records are the stand-in's own storage; the answers are built from them in the
// shapes that the app reads.
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace Server
{
    public class District
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public string Name { get; set; }
        public int StateId { get; set; }
        public int ModeType { get; set; }
        public bool UsingMonthNameDateFormat { get; set; }
        public int AthleticDirectorId { get; set; }
        public string HealthPartnerName { get; set; }
        public Guid HealthPartnerGuid { get; set; }
        public string LoginMessage { get; set; }
        public bool LoginMessageActive { get; set; }
        /// <summary>The attendance tracker's settings (AttendanceTrackerSettingsResponse).</summary>
        public bool AttendanceTrackMinutes { get; set; } = true;
        public bool AttendanceNoteToParent { get; set; }
        public int AttendanceDefaultMinutes { get; set; } = 90;
        /// <summary>The fields that claiming a student asks for (Account/GetDistrictRequirements).</summary>
        public bool ClaimBySid { get; set; } = true;
        public bool ClaimByLastName { get; set; }
        public bool ClaimByDob { get; set; } = true;
    }

    public class UsState
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string Abbreviation { get; set; }
    }

    public class School
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public int DistrictId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Mascot { get; set; }
    }

    public class Sport
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int ModeType { get; set; } = 1;
        public string Gender { get; set; }
    }

    public class Level
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public string ShortName { get; set; }
    }

    public class Season
    {
        public int Id { get; set; }
        public string Name { get; set; }
        public int Year { get; set; }
        public string YearText { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
    }

    public class Team
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public int SchoolId { get; set; }
        public int SportId { get; set; }
        public int LevelId { get; set; }
        public int SeasonId { get; set; }
        public string Name { get; set; }
        public string Gender { get; set; }
        public bool PublicSchedule { get; set; } = true;
        public bool PublicRoster { get; set; } = true;
        public List<int> CoachIds { get; set; } = new List<int>();
    }

    public class Venue
    {
        public int Id { get; set; }
        public int SchoolId { get; set; }
        public string Name { get; set; }
        public string Address { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
    }

    /// <summary>Kinds of users; the numbers follow the seed.</summary>
    public static class Kinds
    {
        public const string Coach = "coach";
        public const string Trainer = "trainer";
        public const string AthleticDirector = "ad";
        public const string Parent = "parent";
        public const string Fan = "fan";
        public const string Health = "health";
        public static bool IsSchoolUser(string kind) => kind == Coach || kind == Trainer || kind == AthleticDirector;
        public static bool IsPublicUser(string kind) => kind == Parent || kind == Fan;
    }

    public class UserRecord
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public string Kind { get; set; }
        public string Email { get; set; }
        public string Password { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string Phone { get; set; }
        public int DistrictId { get; set; }
        /// <summary>The app's user type number (UserType in the user detail answer).</summary>
        public int UserType { get; set; }
        public int UserTypeIdAthletics { get; set; }
        public int UserTypeIdFA { get; set; }
        public List<int> SchoolIds { get; set; } = new List<int>();
        public List<int> SportIds { get; set; } = new List<int>();
        public bool AttendancePermission { get; set; }
        public bool InventoryPermission { get; set; }
        public bool AllowHealthMessenger { get; set; }
        public bool CanViewConfidential { get; set; }
        /// <summary>The Pro (EMR) software version: the login answer's IsSoftwareVersionPRO.</summary>
        public bool SoftwareVersionPro { get; set; } = true;
        public bool Compliant { get; set; } = true;
        /// <summary>The messenger the user has (MessengerVersionEnum in the app): 1 the first, 2 the new one.</summary>
        public int MessengerVersion { get; set; } = 2;
        public Guid OrgGuid { get; set; }
        public List<int> StudentIds { get; set; } = new List<int>();
        public List<int> FavoriteTeamIds { get; set; } = new List<int>();
        public string DeviceToken { get; set; }
        public string ResetCode { get; set; }
        public string OneTimeToken { get; set; }
        public int? DefaultYear { get; set; }
        public JObject NotificationSettings { get; set; }
        /// <summary>Set when the account was deleted: it can no longer sign in or be found by email.</summary>
        public bool Deleted { get; set; }
        [JsonIgnore]
        public string FullName => (FirstName + " " + LastName).Trim();
        [JsonIgnore]
        public string SortName => (LastName + ", " + FirstName).Trim();
    }

    public class Athlete
    {
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public int MainItemId { get; set; }
        public string FirstName { get; set; }
        public string LastName { get; set; }
        public string SID { get; set; }
        public DateTime DOB { get; set; }
        public string Gender { get; set; }
        public int Grade { get; set; }
        public int SchoolId { get; set; }
        public bool Eligible { get; set; } = true;
        public bool HaveParentalConsent { get; set; } = true;
        public List<int> GuardianIds { get; set; } = new List<int>();
        public List<int> TeamIds { get; set; } = new List<int>();
        public string Position { get; set; }
        public string Jersey { get; set; }
        /// <summary>The athlete's flag (WarningNotes: an athlete with one is flagged), medical conditions and medications.</summary>
        public string WarningNotes { get; set; }
        public string MedicalConditions { get; set; }
        public string Medications { get; set; }
        public List<JObject> Activities { get; set; } = new List<JObject>();
        [JsonIgnore]
        public string FullName => (FirstName + " " + LastName).Trim();
    }

    public class Game
    {
        /// <summary>Seed only: days from today, time of day and length; Start and End are set from them at load.</summary>
        public int Day { get; set; }
        public string Time { get; set; }
        public int Minutes { get; set; }
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public int TeamId { get; set; }
        public string Opponent { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public int VenueId { get; set; }
        /// <summary>1 home, 2 away.</summary>
        public int LocationType { get; set; } = 1;
        public int GameTypeId { get; set; } = 1;
        public string Notes { get; set; }
        public string SpecialNotes { get; set; }
        public int? OwnScore { get; set; }
        public int? OppScore { get; set; }
        public string Summary { get; set; }
        public bool Canceled { get; set; }
        public bool Postponed { get; set; }
        public string RescheduledMessage { get; set; }
        public string BusDeparture { get; set; }
        public string BusArrival { get; set; }
        public string Dismissal { get; set; }
        public bool Televised { get; set; }
        public List<JObject> Attachments { get; set; } = new List<JObject>();
        public List<JObject> Xrefs { get; set; } = new List<JObject>();
    }

    public class Practice
    {
        /// <summary>Seed only: days from today, time of day and length; Start and End are set from them at load.</summary>
        public int Day { get; set; }
        public string Time { get; set; }
        public int Minutes { get; set; }
        public int Id { get; set; }
        public Guid Guid { get; set; }
        public int TeamId { get; set; }
        /// <summary>The practice of a repeating series that this one belongs to; 0 for a single practice.</summary>
        public int ParentId { get; set; }
        /// <summary>The title that the coach gave (EventTitle); null for the built one.</summary>
        public string Title { get; set; }
        public DateTime Start { get; set; }
        public DateTime End { get; set; }
        public string Facility { get; set; }
        public int VenueId { get; set; }
        public string Notes { get; set; }
        public bool Canceled { get; set; }
    }

    public class EquipmentRecord
    {
        public int Id { get; set; }
        public int SchoolId { get; set; }
        public string Name { get; set; }
        /// <summary>The sport or activity the equipment is for; 0 for any.</summary>
        public int SportId { get; set; }
        public string Type { get; set; }
        public int InventoryType { get; set; }
        /// <summary>The equipment's picture (PNG, base64), shown on each of its items; none: the app's placeholder.</summary>
        public string Image { get; set; }
        public List<EquipmentItem> Items { get; set; } = new List<EquipmentItem>();
    }

    public class EquipmentItem
    {
        public int Id { get; set; }
        public string Number { get; set; }
        public string Size { get; set; }
        public string Condition { get; set; }
        public int? AthleteId { get; set; }
        public int? LoanedSchoolId { get; set; }
        public DateTime? CheckedOutOn { get; set; }
        /// <summary>Out of service (in repair, lost): not to be checked in or out.</summary>
        public bool OutOfService { get; set; }
    }

    public class IdName
    {
        public int Id { get; set; }
        public string Name { get; set; }
    }

    public class Seed
    {
        public List<UsState> States { get; set; } = new List<UsState>();
        public List<District> Districts { get; set; } = new List<District>();
        public List<School> Schools { get; set; } = new List<School>();
        public List<Sport> Sports { get; set; } = new List<Sport>();
        public List<Level> Levels { get; set; } = new List<Level>();
        public List<Season> Seasons { get; set; } = new List<Season>();
        public List<Team> Teams { get; set; } = new List<Team>();
        public List<Venue> Venues { get; set; } = new List<Venue>();
        public List<UserRecord> Users { get; set; } = new List<UserRecord>();
        public List<Athlete> Athletes { get; set; } = new List<Athlete>();
        public List<Game> Games { get; set; } = new List<Game>();
        public List<Practice> Practices { get; set; } = new List<Practice>();
        public List<EquipmentRecord> Equipment { get; set; } = new List<EquipmentRecord>();
        public List<IdName> GameTypes { get; set; } = new List<IdName>();
        public List<IdName> Positions { get; set; } = new List<IdName>();
        public List<IdName> BodyParts { get; set; } = new List<IdName>();
        public List<IdName> InjuryTypes { get; set; } = new List<IdName>();
        public List<IdName> TreatmentTypes { get; set; } = new List<IdName>();
        public List<IdName> InjuryStatuses { get; set; } = new List<IdName>();
        public List<JObject> PerformanceTrackers { get; set; } = new List<JObject>();
        public List<JObject> Injuries { get; set; } = new List<JObject>();
        public List<JObject> Messages { get; set; } = new List<JObject>();
        public List<JObject> Treatments { get; set; } = new List<JObject>();
        public List<JObject> Forms { get; set; } = new List<JObject>();
        /// <summary>The athletes' files (Kind "note" or "athlete"; data in base64).</summary>
        public List<JObject> Files { get; set; } = new List<JObject>();
        public List<Chat> Chats { get; set; } = new List<Chat>();
    }

    /// <summary>
    /// Everything the server knows, in memory. One lock guards it all: the stand-in is small.
    /// </summary>
    public class Store
    {
        public readonly object Gate = new object();
        public Seed Data;
        /// <summary>Given-out access tokens and the user each belongs to.</summary>
        public readonly Dictionary<string, int> Tokens = new Dictionary<string, int>();
        public readonly List<JObject> Injuries = new List<JObject>();
        public readonly List<JObject> Treatments = new List<JObject>();
        public readonly List<JObject> Notes = new List<JObject>();
        public readonly List<JObject> Files = new List<JObject>();
        public readonly List<Message> Messages = new List<Message>();
        public readonly List<Chat> Chats = new List<Chat>();
        public readonly List<JObject> PerformanceResults = new List<JObject>();
        /// <summary>Attendance marks: { AthleteID, Date, Entry, LevelType, Status ("P", "U" or "E"), Duration, SchoolID, SportID, By }.</summary>
        public readonly List<JObject> Attendance = new List<JObject>();
        public readonly List<JObject> MessageAttachments = new List<JObject>();
        /// <summary>Game and practice alerts (by their key) that a user has read.</summary>
        public readonly HashSet<string> ReadAlerts = new HashSet<string>();
        /// <summary>Alerts a user deleted ("user id:alert key").</summary>
        public readonly HashSet<string> DeletedAlerts = new HashSet<string>();
        int _nextId = 100000;

        public static Store Load(string path)
        {
            var store = new Store();
            store.Data = JsonConvert.DeserializeObject<Seed>(File.ReadAllText(path));
            // The seeded seasons move to the current school year, and the seeded injuries and
            // treatments (DaysAgo) to dates before today, so "this year" stays this year.
            var today = DateTime.Today;
            int schoolYear = today.Month >= 8 ? today.Year : today.Year - 1;
            var latest = store.Data.Seasons.OrderByDescending(x => x.Year).FirstOrDefault();
            int shift = latest == null ? 0 : schoolYear - latest.Year;
            foreach (var x in store.Data.Seasons.Where(_ => shift != 0))
            {
                x.Year += shift; x.Start = x.Start.AddYears(shift); x.End = x.End.AddYears(shift); x.YearText = $"{x.Year}-{x.Year + 1}";
            }
            foreach (var i in store.Data.Injuries.Where(i => i["DaysAgo"] != null))
                i["InjuryDateOffset"] = new DateTimeOffset(today.AddDays(-(int)i["DaysAgo"]).AddHours(16));
            foreach (var t in store.Data.Treatments.Where(t => t["DaysAgo"] != null))
                t["TreatmentDate"] = new DateTimeOffset(today.AddDays(-(int)t["DaysAgo"]).AddHours(15));
            foreach (var i in store.Data.Injuries) store.Injuries.Add(i);
            foreach (var t in store.Data.Treatments) store.Treatments.Add(t);
            foreach (var f in store.Data.Files) store.Files.Add(f);
            foreach (var m in store.Data.Messages) store.Messages.Add(Server.Messages.FromSeed(store, m));
            foreach (var c in store.Data.Chats) store.Chats.Add(c);
            // Seeded events are placed relative to today, so "upcoming" stays upcoming.
            foreach (var g in store.Data.Games.Where(g => g.Start == default))
            {
                g.Start = DateTime.Today.AddDays(g.Day).Add(TimeSpan.Parse(g.Time ?? "18:00"));
                g.End = g.Start.AddMinutes(g.Minutes == 0 ? 120 : g.Minutes);
            }
            foreach (var p in store.Data.Practices.Where(p => p.Start == default))
            {
                p.Start = DateTime.Today.AddDays(p.Day).Add(TimeSpan.Parse(p.Time ?? "15:30"));
                p.End = p.Start.AddMinutes(p.Minutes == 0 ? 90 : p.Minutes);
            }
            return store;
        }

        public int NextId() => Interlocked.Increment(ref _nextId);

        /// <summary>
        /// Deletes an account: its sign-ins end, its email can no longer sign in, and it is unlinked
        /// from its students. The record stays so that messages it sent keep their sender.
        /// </summary>
        public void DeleteUser(UserRecord u)
        {
            lock (Gate)
            {
                u.Deleted = true;
                u.DeviceToken = null;
                foreach (var t in Tokens.Where(kv => kv.Value == u.Id).Select(kv => kv.Key).ToList()) Tokens.Remove(t);
                foreach (var a in Data.Athletes) a.GuardianIds.Remove(u.Id);
                foreach (var t in Data.Teams) t.CoachIds.Remove(u.Id);
                u.StudentIds.Clear();
                u.FavoriteTeamIds.Clear();
            }
        }

        public string IssueToken(UserRecord user)
        {
            var token = Convert.ToBase64String(Guid.NewGuid().ToByteArray()).TrimEnd('=').Replace('+', '-').Replace('/', '_');
            lock (Gate) Tokens[token] = user.Id;
            return token;
        }

        public UserRecord UserByToken(string token)
        {
            lock (Gate)
            {
                if (token != null && Tokens.TryGetValue(token, out var id))
                    return Data.Users.FirstOrDefault(u => u.Id == id && !u.Deleted);
            }
            return null;
        }

        public UserRecord UserByEmail(string email) =>
            Data.Users.FirstOrDefault(u => !u.Deleted && string.Equals(u.Email, (email ?? "").Trim(), StringComparison.OrdinalIgnoreCase));
        public UserRecord UserById(int id) => Data.Users.FirstOrDefault(u => u.Id == id);
        public UserRecord UserByGuid(Guid g) => Data.Users.FirstOrDefault(u => u.Guid == g);
        public UserRecord UserByIdOrGuid(string s)
        {
            if (Guid.TryParse(s, out var g)) return UserByGuid(g);
            if (int.TryParse(s, out var i)) return UserById(i);
            return null;
        }
        public District District(int id) => Data.Districts.FirstOrDefault(d => d.Id == id);
        public District DistrictOf(UserRecord u) => District(u.DistrictId);
        public School School(int id) => Data.Schools.FirstOrDefault(s => s.Id == id);
        /// <summary>A district's forms: its own and those of every district (DistrictId 0).</summary>
        public IEnumerable<JObject> FormsOf(int district) => Data.Forms.Where(f => f.Int("DistrictId") == 0 || f.Int("DistrictId") == district);
        public Sport Sport(int id) => Data.Sports.FirstOrDefault(s => s.Id == id);
        public Level Level(int id) => Data.Levels.FirstOrDefault(s => s.Id == id);
        public Team Team(int id) => Data.Teams.FirstOrDefault(s => s.Id == id);
        public Season Season(int id) => Data.Seasons.FirstOrDefault(s => s.Id == id);
        public Venue Venue(int id) => Data.Venues.FirstOrDefault(s => s.Id == id);
        public Athlete Athlete(int id) => Data.Athletes.FirstOrDefault(s => s.Id == id);
        public Athlete AthleteByGuid(Guid g) => Data.Athletes.FirstOrDefault(s => s.Guid == g);
        public Athlete AthleteByIdOrGuid(string s)
        {
            if (Guid.TryParse(s, out var g)) return AthleteByGuid(g);
            if (int.TryParse(s, out var i)) return Athlete(i) ?? Data.Athletes.FirstOrDefault(a => a.MainItemId == i);
            return null;
        }

        /// <summary>The teams a school user works with: their schools, narrowed to their sports when they have any.</summary>
        public IEnumerable<Team> TeamsOf(UserRecord u)
        {
            if (Kinds.IsPublicUser(u.Kind))
            {
                var ids = new HashSet<int>(u.FavoriteTeamIds);
                foreach (var a in u.StudentIds.Select(Athlete).Where(a => a != null)) ids.UnionWith(a.TeamIds);
                return Data.Teams.Where(t => ids.Contains(t.Id));
            }
            return Data.Teams.Where(t => u.SchoolIds.Contains(t.SchoolId) && (u.SportIds.Count == 0 || u.SportIds.Contains(t.SportId)));
        }

        public IEnumerable<Athlete> AthletesOfTeam(int teamId) => Data.Athletes.Where(a => a.TeamIds.Contains(teamId));

        public string TeamTitle(Team t)
        {
            var sport = Sport(t.SportId); var level = Level(t.LevelId);
            return t.Name ?? $"{level?.Name} {sport?.Name}".Trim();
        }
    }

    public class Message
    {
        public int Id { get; set; }
        public Guid Guid { get; set; } = Guid.NewGuid();
        public int SenderId { get; set; }
        public string Subject { get; set; }
        public string Body { get; set; }
        public int MessageType { get; set; }
        public bool TwoWay { get; set; }
        public bool ThreadOpen { get; set; } = true;
        public DateTime Sent { get; set; } = DateTime.Now;
        public int? ParentMessageId { get; set; }
        public List<Recipient> Recipients { get; set; } = new List<Recipient>();
        public List<JObject> Attachments { get; set; } = new List<JObject>();
        public List<Message> Replies { get; set; } = new List<Message>();
        public int? GameId { get; set; }
        public bool IsAlert { get; set; }
        /// <summary>0 direct, 1 group, 2 announcement (the compose page's message types).</summary>
        public int SendType { get; set; }
        public int DistrictId { get; set; }
        /// <summary>A reply's addressee; null for a reply that all of the thread sees.</summary>
        public int? ToUserId { get; set; }
        public HashSet<int> StarredBy { get; set; } = new HashSet<int>();
        public HashSet<int> ArchivedBy { get; set; } = new HashSet<int>();
        public bool IsGroup => SendType == 1 || (SendType != 0 && Recipients.Count > 1);
        public bool IsAnnouncement => !TwoWay;
    }

    public class Recipient
    {
        public int UserId { get; set; }
        public int? AthleteId { get; set; }
        /// <summary>0 new, 1 read, 2 unread again, 3 deleted.</summary>
        public int Status { get; set; }
        public DateTime? ReadOn { get; set; }
    }

    public class Chat
    {
        public Guid Id { get; set; } = Guid.NewGuid();
        public string Name { get; set; }
        public int CreatorId { get; set; }
        public bool IsOpen { get; set; } = true;
        public bool IsHealth { get; set; }
        public int DistrictId { get; set; }
        public DateTime Created { get; set; } = DateTime.Now;
        public List<int> ParticipantIds { get; set; } = new List<int>();
        public List<JObject> Messages { get; set; } = new List<JObject>();
        public Dictionary<int, int> ReadCount { get; set; } = new Dictionary<int, int>();
        public Guid? AthleteGuid { get; set; }
        public Guid? InjuryId { get; set; }
    }
}
