// The backend stand-in: the coach API's Schedule routes (ScheduleEndPointCoach): today's events,
// schedule and practice searches, game and practice changes, game cross-references, privacy.
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class ScheduleRoutes
    {
        static Game GameOf(Store s, string id) =>
            int.TryParse(id, out var i) ? s.Data.Games.FirstOrDefault(g => g.Id == i) : Guid.TryParse(id, out var gu) ? s.Data.Games.FirstOrDefault(g => g.Guid == gu) : null;
        static Practice PracticeOf(Store s, string id) =>
            int.TryParse(id, out var i) ? s.Data.Practices.FirstOrDefault(g => g.Id == i) : Guid.TryParse(id, out var gu) ? s.Data.Practices.FirstOrDefault(g => g.Guid == gu) : null;

        static bool CanEdit(Store s, UserRecord u, int teamId)
        {
            var t = s.Team(teamId);
            return t != null && (t.CoachIds.Contains(u.Id) || ((u.Kind == Kinds.AthleticDirector || u.Kind == Kinds.Trainer) && u.SchoolIds.Contains(t.SchoolId)));
        }

        static IEnumerable<Team> Filter(Store s, UserRecord me, JToken b, bool allSchools)
        {
            int school = b.Int("SchoolID", "SchoolId"), sport = b.Int("SportID", "SportId"), level = b.Int("LevelID", "LevelId"), team = b.Int("TeamID", "TeamId");
            int district = b.Int("DistrictID", "DistrictId");
            var teams = allSchools ? s.Data.Teams.Where(t => district <= 0 || s.School(t.SchoolId)?.DistrictId == district) : s.TeamsOf(me);
            return teams.Where(t => (school <= 0 || t.SchoolId == school) && (sport <= 0 || t.SportId == sport) && (level <= 0 || t.LevelId == level) && (team <= 0 || t.Id == team));
        }

        public static void Map(RouteGroupBuilder g)
        {
            g.MapPost("/Schedule/GetTodaysEventsMobile", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx); var me = s.UserByGuid(b.Guid("UserGuid")) ?? ctx.Me();
                var start = (b.Date("Start", "StartDate") ?? DateTime.Today).Date; var end = b.Date("End", "EndDate") ?? start.AddDays(1);
                if (end <= start) end = start.AddDays(1);
                int level = b.Int("LevelID"), location = b.Int("LocationID");
                var teams = s.TeamsOf(me).Where(t => level <= 0 || t.LevelId == level).Select(t => t.Id).ToHashSet();
                var games = s.Data.Games.Where(x => teams.Contains(x.TeamId) && x.Start >= start && x.Start < end && (location <= 0 || x.LocationType == location))
                    .OrderBy(x => x.Start).Select(x => Shapes.Event(s, x, me));
                return Api.Json(games.ToList());
            });
            g.MapPost("/Schedule/GetSchedules/{**rest}", async Task<IResult> (HttpContext ctx) => Api.Json(await Search(ctx, false)));
            g.MapPost("/Schedule/GetSchedulesAllSchools/{**rest}", async Task<IResult> (HttpContext ctx) => Api.Json(await Search(ctx, true)));
            g.MapPost("/Schedule/GetPracticeSchedules", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx); var me = ctx.Me();
                var teams = Filter(s, me, b, false).Select(t => t.Id).ToHashSet();
                var from = Bound(b.Date("StartDate", "Start")) ?? DateTime.Today.AddDays(-1); var to = Bound(b.Date("EndDate", "End")) ?? DateTime.Today.AddYears(1);
                return Api.Json(s.Data.Practices.Where(p => teams.Contains(p.TeamId) && p.Start.Date >= from.Date && p.Start.Date <= to.Date).OrderBy(p => p.Start).Select(p => Shapes.Practice(s, p, me)).ToList());
            });
            // Read as the app's Schedule (App.GetSingleGameMobileByGuid), whose GameType is the type's name.
            g.MapGet("/Schedule/GetSingleGameMobileByGuid/{user}/{game}", (HttpContext ctx, string user, string game) =>
            {
                var s = ctx.S(); var x = GameOf(s, game);
                return x == null ? Results.NotFound() : Api.Json(Shapes.AlertGame(s, x, s.UserByIdOrGuid(user) ?? ctx.Me()));
            });
            g.MapGet("/Schedule/GetSinglePracticeMobileByGuid/{user}/{practice}", (HttpContext ctx, string user, string practice) =>
            {
                var s = ctx.S(); var x = PracticeOf(s, practice);
                return x == null ? Results.NotFound() : Api.Json(Shapes.Practice(s, x, s.UserByIdOrGuid(user) ?? ctx.Me()));
            });
            g.MapGet("/Schedule/GetAllGameTypes/{**rest}", (HttpContext ctx) => Api.Json(ctx.S().Data.GameTypes.Select(x => Shapes.Pair(x.Id, x.Name))));
            g.MapMethods("/Schedule/GetAllVenues", new[] { "GET", "POST" }, async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = ctx.Request.Method == "POST" ? await Api.Body(ctx) : new JObject();
                int school = b.Int("SchoolID", "SchoolId", "selectedSchoolID");
                LorvaRel.Objects.Venue V(Venue v) => new LorvaRel.Objects.Venue { ID = v.Id, Name = v.Name, Address = $"{v.Address}, {v.City} {v.State} {v.Zip}" };
                // The app reads the lists under the keys "home" and "away".
                return Api.Json(new Dictionary<string, List<LorvaRel.Objects.Venue>>
                {
                    ["home"] = s.Data.Venues.Where(v => school <= 0 || v.SchoolId == school).Select(V).ToList(),
                    ["away"] = s.Data.Venues.Where(v => school > 0 && v.SchoolId != school).Select(V).ToList(),
                });
            });
            g.MapPost("/Schedule/IsFacilityAvailable/{**rest}", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx);
                int field = b.Int("FieldId", "FieldID", "VenueID"), game = b.Int("GameId", "GameID");
                var start = b.Date("StartDate") ?? DateTime.MinValue; var end = b.Date("EndDate") ?? start.AddHours(2);
                bool busy = s.Data.Games.Any(x => x.Id != game && x.VenueId == field && !x.Canceled && x.Start < end && start < x.End);
                return Api.Json(!busy);
            });
            g.MapGet("/Schedule/CancelScheduleByID/{user}/{id:int}", (HttpContext ctx, string user, int id) => Change(ctx, id, x => { x.Canceled = true; x.Postponed = false; }));
            g.MapPost("/Schedule/PostponeScheduleByID/{**rest}", (HttpContext ctx) => Change(ctx, ctx.QInt("GameID"), x => x.Postponed = true));
            g.MapPost("/Schedule/UnpostponeScheduleByID/{**rest}", (HttpContext ctx) => Change(ctx, ctx.QInt("GameID"), x => x.Postponed = false));
            g.MapPost("/Schedule/RescheduleGameById/{**rest}", (HttpContext ctx) =>
            {
                if (!DateTime.TryParse(ctx.Q("date"), out var day)) return Api.Error("A date is required.");
                return Change(ctx, ctx.QInt("GameID"), x =>
                {
                    var len = x.End - x.Start; var old = x.Start;
                    x.Start = day.Date.Add(x.Start.TimeOfDay); x.End = x.Start + len; x.Postponed = false;
                    x.RescheduledMessage = $"Rescheduled from {old:MM/dd/yyyy}";
                });
            });
            g.MapPost("/Schedule/DeleteGameById/{**rest}", (HttpContext ctx) => Remove(ctx, ctx.QInt("GameID"), false));
            g.MapPost("/Schedule/DeleteCanceledGameById/{**rest}", (HttpContext ctx) => Remove(ctx, ctx.QInt("GameID"), true));
            g.MapPost("/Schedule/CancelPracticeById/{**rest}", (HttpContext ctx) =>
            {
                var s = ctx.S(); var p = PracticeOf(s, ctx.Q("PracticeId"));
                if (p == null) return Api.Error("Practice not found.", 404);
                if (!CanEdit(s, ctx.Me(), p.TeamId)) return Api.Error("You cannot change this practice.", 403);
                lock (s.Gate) p.Canceled = true;
                return Api.Json(true);
            });
            // PostPractice: PracticeID (0 for a new one), ParentId, TeamID, StartDate, EndDate, FieldID,
            // EventTitle, EventNotes. The app counts an answer holding "success" as saved.
            g.MapPost("/Schedule/UpdatePractice", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx); var me = ctx.Me();
                var p = b.Int("PracticeID", "PracticeId", "ID") > 0 ? PracticeOf(s, b.Str("PracticeID", "PracticeId", "ID")) : null;
                if (p == null && b.Int("PracticeID", "PracticeId", "ID") > 0) return Api.Error("Practice not found.", 404);
                int teamId = b.Int("TeamID", "TeamId") is int tb && tb > 0 ? tb : p?.TeamId ?? 0;
                if (!CanEdit(s, me, teamId) || (p != null && !CanEdit(s, me, p.TeamId))) return Api.Error("You cannot change this team's practices.", 403);
                lock (s.Gate)
                {
                    if (p == null) { p = new Practice { Id = s.NextId(), Guid = Guid.NewGuid(), ParentId = b.Int("ParentId") }; s.Data.Practices.Add(p); }
                    p.TeamId = teamId;
                    p.Start = b.Date("StartDate", "Start") ?? p.Start; p.End = b.Date("EndDate", "End") ?? (p.End == default ? p.Start.AddMinutes(90) : p.End);
                    int field = b.Int("FieldID", "VenueID");
                    if (field > 0) { p.VenueId = field; p.Facility = s.Venue(field)?.Name ?? p.Facility; }
                    if (b.Get("EventTitle") != null) p.Title = b.Str("EventTitle");
                    if (b.Get("EventNotes") != null) p.Notes = b.Str("EventNotes");
                }
                return Api.Json("success-" + p.Id);
            });
            // PostSchedule: GameID (0 for a new game), SpType (the game type), TeamID, StartDate, EndDate,
            // FieldID (home venue) or OppFieldAwayID (away venue), OppTeamName, SpecialNotes, GameNotes,
            // OnTV, bus and dismissal times, OwnScore, OppScore, GameSummary. Answers "success-<game id>",
            // the form whose id the app reads after the '-'.
            g.MapPost("/Schedule/UpdateSchedule", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx); var me = ctx.Me();
                var x = b.Int("GameID", "GameId", "ID") > 0 ? GameOf(s, b.Str("GameID", "GameId", "ID")) : null;
                if (x == null && b.Int("GameID", "GameId", "ID") > 0) return Api.Error("Game not found.", 404);
                int teamId = b.Int("TeamID", "TeamId") is int tb && tb > 0 ? tb : x?.TeamId ?? 0;
                if (!CanEdit(s, me, teamId) || (x != null && !CanEdit(s, me, x.TeamId))) return Api.Error("You cannot change this team's games.", 403);
                lock (s.Gate)
                {
                    if (x == null) { x = new Game { Id = s.NextId(), Guid = Guid.NewGuid() }; s.Data.Games.Add(x); }
                    x.TeamId = teamId;
                    x.Start = b.Date("StartDate", "Start") ?? x.Start; x.End = b.Date("EndDate", "End") ?? (x.End == default ? x.Start.AddHours(2) : x.End);
                    if (!string.IsNullOrEmpty(b.Str("OppTeamName"))) x.Opponent = b.Str("OppTeamName");
                    else if (string.IsNullOrEmpty(x.Opponent)) x.Opponent = b.Str("GameTitle") ?? "";
                    if (b.Int("FieldID") > 0) { x.VenueId = b.Int("FieldID"); x.LocationType = 1; }
                    else if (b.Int("OppFieldAwayID") > 0) { x.VenueId = b.Int("OppFieldAwayID"); x.LocationType = 2; }
                    else if (b.Int("GameType_ID") == 31) x.LocationType = 1;
                    else if (b.Int("GameType_ID") == 32) x.LocationType = 2;
                    if (b.Get("SpecialNotes") != null) x.SpecialNotes = b.Str("SpecialNotes");
                    if (b.Get("GameNotes") != null) x.Notes = b.Str("GameNotes");
                    if (b.Get("OnTV") != null) x.Televised = b.Bool("OnTV");
                    x.OwnScore = int.TryParse(b.Str("OwnScore"), out var os) ? os : b.Get("OwnScore") != null ? null : x.OwnScore;
                    x.OppScore = int.TryParse(b.Str("OppScore"), out var ps) ? ps : b.Get("OppScore") != null ? null : x.OppScore;
                    if (b.Get("GameSummary") != null) x.Summary = b.Str("GameSummary");
                    if (b.Get("Bus_Departure_Time") != null) x.BusDeparture = b.Str("Bus_Departure_Time");
                    if (b.Get("Bus_Arrival_Time") != null) x.BusArrival = b.Str("Bus_Arrival_Time");
                    if (b.Get("Student_Dismissal_Time") != null) x.Dismissal = b.Str("Student_Dismissal_Time");
                    if (s.Data.GameTypes.Any(t => t.Id == b.Int("SpType"))) x.GameTypeId = b.Int("SpType");
                }
                return Api.Json("success-" + x.Id);
            });
            g.MapGet("/Schedule/GetGameXref", (HttpContext ctx) =>
            {
                var s = ctx.S(); var x = GameOf(s, ctx.Q("GameID"));
                lock (s.Gate) return Api.Json(x == null ? new List<JObject>() : x.Xrefs.ToList());
            });
            g.MapPost("/Schedule/AddEditGameXref", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx);
                var items = b is JArray a ? a.Children<JObject>().ToList() : new List<JObject> { (JObject)b };
                lock (s.Gate)
                {
                    foreach (var i in items)
                    {
                        // The app's GamesXref names its game CalendarGameID and has no id of its own.
                        var x = GameOf(s, i.Str("GameID", "GameId", "CalendarGameID"));
                        if (x == null) continue;
                        int id = i.Int("ID", "XrefID", "GameXrefID");
                        var existing = id > 0 ? x.Xrefs.FirstOrDefault(r => r.Int("ID") == id) : null;
                        if (existing == null) { i["ID"] = s.NextId(); i["Type"] = "Existing"; x.Xrefs.Add(i); } else existing.Merge(i);
                    }
                }
                // The app counts an answer holding "success" as saved.
                return Api.Json("success");
            });
            g.MapPost("/Schedule/DeleteGameXref", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx);
                var items = b is JArray a ? a.Children().ToList() : new List<JToken> { b };
                lock (s.Gate)
                    foreach (var i in items)
                        GameOf(s, i.Str("GameID", "GameId", "CalendarGameID"))?.Xrefs.RemoveAll(r => i.Int("ID", "XrefID", "GameXrefID") > 0
                            ? r.Int("ID") == i.Int("ID", "XrefID", "GameXrefID")
                            : r.Str("Description") == i.Str("Description") && r.Str("StartTime") == i.Str("StartTime"));
                return Api.Json(true);
            });
            g.MapGet("/Schedule/GetGameAttachment", (HttpContext ctx) => Attachment(ctx.S(), ctx.QInt("GameAttachmentId")));
            g.MapGet("/Schedule/DeleteGameAttachment", (HttpContext ctx) =>
            {
                var s = ctx.S(); int id = ctx.QInt("GameAttachmentId");
                int removed = 0;
                lock (s.Gate) foreach (var x in s.Data.Games) removed += x.Attachments.RemoveAll(a => (int)a["GameAttachmentId"] == id);
                // The event editors count only the answer "success" as deleted.
                return removed > 0 ? Api.Json("success") : Api.Error("Attachment not found.", 404);
            });
            g.MapGet("/Schedule/GetTeamPrivacySettings/{**rest}", (HttpContext ctx) =>
            {
                var t = ctx.S().Team(ctx.QInt("teamId"));
                return t == null ? Results.NotFound() : Api.Json(new { TeamID = t.Id, PublicSchedule = t.PublicSchedule, PublicRoster = t.PublicRoster, IsSchedulePublic = t.PublicSchedule, IsRosterPublic = t.PublicRoster });
            });
            g.MapPost("/Schedule/UpdateTeamPrivacySettings", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx); var t = s.Team(b.Int("TeamID", "teamId") is int i && i > 0 ? i : ctx.QInt("teamId"));
                if (t == null) return Api.Error("Team not found.", 404);
                if (!CanEdit(s, ctx.Me(), t.Id)) return Api.Error("You cannot change this team.", 403);
                lock (s.Gate)
                {
                    if (b.Get("PublicSchedule") != null || b.Get("IsSchedulePublic") != null) t.PublicSchedule = b.Bool("PublicSchedule", "IsSchedulePublic");
                    if (b.Get("PublicRoster") != null || b.Get("IsRosterPublic") != null) t.PublicRoster = b.Bool("PublicRoster", "IsRosterPublic");
                }
                return Api.Json(true);
            });
        }

        public static IResult Attachment(Store s, int id)
        {
            JObject a;
            lock (s.Gate) a = s.Data.Games.SelectMany(x => x.Attachments).FirstOrDefault(x => (int)x["GameAttachmentId"] == id);
            if (a == null) return Results.NotFound();
            return Results.File(Convert.FromBase64String((string)a["data"] ?? ""), (string)a["contentType"] ?? "application/octet-stream", (string)a["fileName"]);
        }

        static async Task<List<Dictionary<string, object>>> Search(HttpContext ctx, bool allSchools)
        {
            var s = ctx.S(); var b = await Api.Body(ctx); var me = ctx.Me();
            var teams = Filter(s, me, b, allSchools).Select(t => t.Id).ToHashSet();
            // An unset DateTime (year 1) in the app's ScheduleSearchInfo means no bound.
            var from = Bound(b.Date("StartDate", "Start")); var to = Bound(b.Date("EndDate", "End"));
            var text = b.Str("SearchText", "Opponent") ?? "";
            return s.Data.Games.Where(x => teams.Contains(x.TeamId) && (from == null || x.Start.Date >= from.Value.Date) && (to == null || x.Start.Date <= to.Value.Date)
                    && (text.Length == 0 || x.Opponent.Contains(text, StringComparison.OrdinalIgnoreCase)))
                .OrderBy(x => x.Start).Select(x => Shapes.Event(s, x, me))
                // The search page drops a title's last three characters: the title comes with three more.
                .Select(d => { d["GameTitle"] += " - "; return d; }).ToList();
        }

        static DateTime? Bound(DateTime? d) => d.HasValue && d.Value.Year > 1900 ? d : null;

        static IResult Change(HttpContext ctx, int id, Action<Game> change)
        {
            var s = ctx.S(); var x = s.Data.Games.FirstOrDefault(g => g.Id == id);
            if (x == null) return Api.Error("Game not found.", 404);
            if (!CanEdit(s, ctx.Me(), x.TeamId)) return Api.Error("You cannot change this game.", 403);
            lock (s.Gate) change(x);
            return Api.Json(true);
        }

        static IResult Remove(HttpContext ctx, int id, bool canceledOnly)
        {
            var s = ctx.S(); var x = s.Data.Games.FirstOrDefault(g => g.Id == id);
            if (x == null) return Api.Error("Game not found.", 404);
            if (!CanEdit(s, ctx.Me(), x.TeamId)) return Api.Error("You cannot delete this game.", 403);
            if (canceledOnly && !x.Canceled) return Api.Error("Only a canceled game can be deleted here.");
            lock (s.Gate) s.Data.Games.Remove(x);
            return Api.Json(true);
        }
    }
}
