// The backend stand-in: the parent (public) API's routes of AccountEnpointPublic (lists and
// notices), EventEndpointPublic, GroupEndpointPublic, SchoolEndpointPublic and StudentEndpointPublic:
// the parent's students, their teams and events, team searches, favorites.
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class PublicRoutes
    {
        public static object StudentMini(Store s, Athlete a)
        {
            var school = s.School(a.SchoolId); var d = s.District(school.DistrictId);
            return new
            {
                ID = a.Guid, MaintItem_ID = a.MainItemId, StudentID = a.Id, Name = a.FullName, FirstName = a.FirstName, LastName = a.LastName,
                SchoolName = school.Name, SchoolID = school.Id, Eligible = a.Eligible, DefaultDateFormat = d.UsingMonthNameDateFormat, DistrictID = d.Id, DistrictGuid = d.Guid,
                IsFormsEligible = a.Eligible, IsInjuredUnableToParticipate = s.Injuries.Any(i => i.Int("AthleteID") == a.Id && i.Bool("IsOpen") && i.Int("StatusId") == 1),
                DistrictModeType = d.ModeType, Grade = a.Grade,
                Teams = a.TeamIds.Select(s.Team).Where(t => t != null).Select(t => Shapes.Team(s, t)).ToList(),
            };
        }

        static IEnumerable<Dictionary<string, object>> EventsOfTeams(Store s, IEnumerable<int> teamIds, UserRecord viewer, DateTime? from = null)
        {
            var ids = teamIds.ToHashSet();
            var games = s.Data.Games.Where(g => ids.Contains(g.TeamId) && (from == null || g.End >= from)).Select(g => (g.Start, Shapes.Event(s, g, viewer)));
            var practices = s.Data.Practices.Where(p => ids.Contains(p.TeamId) && (from == null || p.End >= from)).Select(p => (p.Start, Shapes.Practice(s, p, viewer)));
            return games.Concat(practices).OrderBy(x => x.Start).Select(x => x.Item2);
        }

        static IEnumerable<int> FollowedTeams(Store s, UserRecord u) => s.TeamsOf(u).Select(t => t.Id);

        /// <summary>A followed team as the app's FavoriteSchedule; the team's id is the favorite's id.</summary>
        static LorvaRel.Objects.FavoriteSchedule Favorite(Store s, UserRecord u, Team t)
        {
            var pref = u.NotificationSettings?["favorite-" + t.Id];
            return new LorvaRel.Objects.FavoriteSchedule
            {
                FavoriteScheduleId = t.Id, TeamID = t.Id, School = s.School(t.SchoolId).Name, Sport = s.Sport(t.SportId).Name,
                Gender = t.Gender, Level = s.Level(t.LevelId).Name, Team = s.TeamTitle(t),
                SendGameAlert = pref == null || !string.Equals(pref.Str("sendGameAlert"), "false", StringComparison.OrdinalIgnoreCase),
            };
        }

        public static void Map(RouteGroupBuilder g)
        {
            // Students of the signed-in parent.
            g.MapGet("/Student/GetStudentMiniByParentID", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me();
                return Api.Json(me.StudentIds.Select(s.Athlete).Where(a => a != null).Select(a => StudentMini(s, a)).ToList());
            });
            g.MapGet("/Group/GetTeamsByStudentID/{id}", (HttpContext ctx, string id) =>
            {
                var s = ctx.S(); var a = s.AthleteByIdOrGuid(id);
                // The app reads { Results: [team with its Events and ScheduleYearText], Total }.
                var teams = a == null ? new List<Dictionary<string, object>>()
                    : a.TeamIds.Select(s.Team).Where(t => t != null).Select(t => Shapes.Team(s, t, EventsOfTeams(s, new[] { t.Id }, ctx.Me(), DateTime.Today))).ToList();
                return Api.Json(new { Results = teams, Total = teams.Count.ToString() });
            });
            g.MapGet("/Group/GetTeamById/{id:int}", (HttpContext ctx, int id) =>
            {
                var s = ctx.S(); var t = s.Team(id);
                if (t == null) return Api.Json(new object[0]);
                var events = t.PublicSchedule ? EventsOfTeams(s, new[] { t.Id }, ctx.Me()) : Enumerable.Empty<object>();
                return Api.Json(new[] { Shapes.Team(s, t, events) });
            });
            g.MapGet("/Event/GetNext5EventsByAccountID", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = s.UserByIdOrGuid(ctx.Q("AccountID", "ParentID", "userId")) ?? ctx.Me();
                return Api.Json(EventsOfTeams(s, FollowedTeams(s, me), me, DateTime.Now).Where(e => !(bool)e["IsCanceled"]).Take(5).ToList());
            });
            g.MapGet("/Event/GetPublicScheduleByTeamID", (HttpContext ctx) =>
            {
                var s = ctx.S(); var t = s.Team(ctx.QInt("TeamID", "teamId"));
                if (t == null) return Api.Json(new object[0]);
                return Api.Json(t.PublicSchedule ? EventsOfTeams(s, new[] { t.Id }, ctx.Me()).ToList() : new List<Dictionary<string, object>>());
            });
            g.MapGet("/Event/GetAlertGameDetailByID", (HttpContext ctx) =>
            {
                var s = ctx.S(); var id = ctx.Q("GameId", "GameGuid", "ID");
                var x = int.TryParse(id, out var i) ? s.Data.Games.FirstOrDefault(v => v.Id == i) : Guid.TryParse(id, out var gu) ? s.Data.Games.FirstOrDefault(v => v.Guid == gu) : null;
                return x == null ? Results.NotFound() : Api.Json(Shapes.AlertGame(s, x, ctx.Me()));
            });
            g.MapGet("/Event/GetAlertPracticeDetailByID", (HttpContext ctx) =>
            {
                var s = ctx.S(); var id = ctx.Q("PracticeId", "PracticeGuid", "ID");
                var x = int.TryParse(id, out var i) ? s.Data.Practices.FirstOrDefault(v => v.Id == i) : Guid.TryParse(id, out var gu) ? s.Data.Practices.FirstOrDefault(v => v.Guid == gu) : null;
                return x == null ? Results.NotFound() : Api.Json(Shapes.AlertPractice(s, x));
            });
            g.MapGet("/Event/GetGameXrefs", (HttpContext ctx) =>
            {
                var s = ctx.S(); var x = s.Data.Games.FirstOrDefault(v => v.Id == ctx.QInt("GameId"));
                lock (s.Gate) return Api.Json(x == null ? new List<JObject>() : x.Xrefs.ToList());
            });
            g.MapGet("/Event/GetGameAttachment", (HttpContext ctx) => ScheduleRoutes.Attachment(ctx.S(), ctx.QInt("GameAttachmentId")));
            g.MapGet("/Event/GetFavoriteSchedule", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = s.UserByIdOrGuid(ctx.Q("ParentID", "AccountID")) ?? ctx.Me();
                return Api.Json(me.FavoriteTeamIds.Select(s.Team).Where(t => t != null).Select(t => Favorite(s, me, t)).ToList());
            });
            g.MapMethods("/Event/SaveFavoriteSchedule", new[] { "GET", "POST" }, async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me();
                int team = ctx.QInt("TeamID");
                if (team == 0 && ctx.Request.Method == "POST") team = (await Api.Body(ctx)).Int("TeamID", "TeamId");
                var t = s.Team(team);
                if (t == null) return Api.Error("Team not found.", 404);
                if (!t.PublicSchedule) return Api.Error("This team's schedule is not public.");
                lock (s.Gate) if (!me.FavoriteTeamIds.Contains(team)) me.FavoriteTeamIds.Add(team);
                return Api.Json(Favorite(s, me, t));
            });
            g.MapMethods("/Event/DeleteFavoriteSchedule", new[] { "GET", "POST", "DELETE" }, async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me();
                int id = ctx.QInt("favoriteScheduleId", "TeamID");
                if (id == 0 && ctx.Request.Method == "POST") id = (await Api.Body(ctx)).Int("FavoriteScheduleID", "favoriteScheduleId", "TeamID");
                bool removed;
                lock (s.Gate) removed = me.FavoriteTeamIds.Remove(id);
                return Api.Json(removed ? "success" : "Favorite schedule not found.");
            });
            g.MapMethods("/Event/UpdateFavoriteSchedulePreference", new[] { "GET", "POST" }, async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = ctx.Request.Method == "POST" ? await Api.Body(ctx) : new JObject();
                me.NotificationSettings ??= new JObject();
                int id = ctx.QInt("favoriteScheduleId") is int q && q > 0 ? q : b.Int("FavoriteScheduleID", "favoriteScheduleId", "TeamID");
                lock (s.Gate)
                    me.NotificationSettings["favorite-" + id] = new JObject
                    {
                        ["SendGameUpdate"] = ctx.Q("SendGameUpdate") ?? b.Str("SendGameUpdate") ?? "true",
                        ["SendGameScoreSummaryUpdate"] = ctx.Q("SendGameScoreSummaryUpdate") ?? b.Str("SendGameScoreSummaryUpdate") ?? "true",
                        ["sendGameAlert"] = ctx.Q("sendGameAlert") ?? b.Str("sendGameAlert", "SendGameAlert") ?? "true",
                    };
                return Api.Json(true);
            });

            // Team search: district, school, sport, level, team.
            g.MapGet("/Account/GetStates", (HttpContext ctx) => Api.Json(ctx.S().Data.States.Select(x => new { ID = x.Id, StateID = x.Id, Name = x.Name, Value = x.Name, Abbreviation = x.Abbreviation })));
            g.MapGet("/Account/GetDistricstByState/{state}", (HttpContext ctx, string state) =>
            {
                var s = ctx.S(); var st = s.Data.States.FirstOrDefault(x => x.Id.ToString() == state || x.Abbreviation.Equals(state, StringComparison.OrdinalIgnoreCase) || x.Name.Equals(state, StringComparison.OrdinalIgnoreCase));
                return Api.Json(s.Data.Districts.Where(d => st != null && d.StateId == st.Id).Select(d => new { id = d.Guid, districtName = d.Name }));
            });
            // The fields that a district asks for to claim a student: the app picks its claim form
            // from { sid, lastName, dob } (first name, last name and birth date when neither pair fits).
            g.MapGet("/Account/GetDistrictRequirements/{district}", (HttpContext ctx, string district) =>
            {
                var d = ctx.S().Data.Districts.FirstOrDefault(x => x.Guid.ToString().Equals(district, StringComparison.OrdinalIgnoreCase) || x.Id.ToString() == district);
                return d == null ? Api.Error("District not found.", 404) : Api.Json(new { sid = d.ClaimBySid, lastName = d.ClaimByLastName, dob = d.ClaimByDob });
            });
            g.MapGet("/School/GetSchoolsByName", (HttpContext ctx) =>
            {
                var s = ctx.S(); var name = ctx.Q("SchoolName") ?? ""; int district = ctx.QInt("DistrictId");
                // The app sends the district's guid as DistrictId.
                var guid = ctx.QGuid("districtGuid", "DistrictId");
                var list = s.Data.Schools.Where(x => (district <= 0 || x.DistrictId == district) && (guid == Guid.Empty || s.District(x.DistrictId).Guid == guid) && x.Name.Contains(name, StringComparison.OrdinalIgnoreCase));
                return Api.Json(list.Select(x => SchoolMini(s, x)).ToList());
            });
            g.MapGet("/School/GetSchoolsByAccountID", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = s.UserByIdOrGuid((ctx.Q("AccountID") ?? "").Trim()) ?? ctx.Me();
                var schools = me.StudentIds.Select(s.Athlete).Where(a => a != null).Select(a => a.SchoolId).Concat(me.FavoriteTeamIds.Select(t => s.Team(t)?.SchoolId ?? 0)).Distinct().Select(s.School).Where(x => x != null);
                return Api.Json(schools.Select(x => SchoolMini(s, x)).ToList());
            });
            g.MapGet("/Group/GetSports", (HttpContext ctx) =>
            {
                var s = ctx.S(); int school = ctx.QInt("schoolId");
                return Api.Json(s.Data.Teams.Where(t => t.SchoolId == school).Select(t => t.SportId).Distinct().Select(s.Sport).Select(x => new { ID = x.Id, SportID = x.Id, Name = x.Name, SportName = x.Name, Value = x.Name, Gender = x.Gender }).ToList());
            });
            g.MapGet("/Group/GetLevels", (HttpContext ctx) =>
            {
                var s = ctx.S(); int school = ctx.QInt("schoolId"), sport = ctx.QInt("sportId");
                return Api.Json(s.Data.Teams.Where(t => t.SchoolId == school && t.SportId == sport).Select(t => t.LevelId).Distinct().Select(s.Level).Select(x => new { ID = x.Id, LevelID = x.Id, Name = x.Name, LevelName = x.Name, Value = x.Name, ShortName = x.ShortName }).ToList());
            });
            g.MapGet("/Group/GetTeams", (HttpContext ctx) =>
            {
                var s = ctx.S(); int school = ctx.QInt("schoolId"), sport = ctx.QInt("sportId"), level = ctx.QInt("levelId");
                return Api.Json(s.Data.Teams.Where(t => t.SchoolId == school && t.SportId == sport && (level <= 0 || t.LevelId == level))
                    .Select(t => { var d = Shapes.Team(s, t); d["Value"] = s.TeamTitle(t); return d; }).ToList());
            });

            // Claiming and removing a student.
            // Account/RegisterStudent: { DistrictId, UserType, FN, LN, DOB } or { S, LN } or { S, DOB }; answers the
            // student's guid (as a JSON string) when the student is linked to the parent, or the refusal text.
            g.MapPost("/Account/RegisterStudent", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
                var districtKey = b.Str("DistrictId", "DistrictID", "DistrictGuid") ?? "";
                var district = s.Data.Districts.FirstOrDefault(d => d.Guid.ToString().Equals(districtKey, StringComparison.OrdinalIgnoreCase) || d.Id.ToString() == districtKey);
                string fn = b.Str("FN")?.Trim(), ln = b.Str("LN")?.Trim(), sid = b.Str("S")?.Trim();
                var dob = b.Date("DOB");
                int given = (string.IsNullOrEmpty(fn) ? 0 : 1) + (string.IsNullOrEmpty(ln) ? 0 : 1) + (string.IsNullOrEmpty(sid) ? 0 : 1) + (dob == null ? 0 : 1);
                if (district == null || given < 2 || (string.IsNullOrEmpty(sid) && (string.IsNullOrEmpty(fn) || string.IsNullOrEmpty(ln))))
                    return Api.Json("Requirements failed");
                bool Same(string a, string c) => string.Equals((a ?? "").Replace("’", "'").Trim(), (c ?? "").Replace("’", "'").Trim(), StringComparison.OrdinalIgnoreCase);
                var found = s.Data.Athletes.Where(a => s.School(a.SchoolId)?.DistrictId == district.Id
                    && (string.IsNullOrEmpty(sid) || a.SID == sid) && (string.IsNullOrEmpty(fn) || Same(a.FirstName, fn))
                    && (string.IsNullOrEmpty(ln) || Same(a.LastName, ln)) && (dob == null || a.DOB.Date == dob.Value.Date)).ToList();
                if (found.Count != 1)
                {
                    var year = s.Data.Seasons.OrderByDescending(x => x.Year).FirstOrDefault()?.YearText ?? "";
                    return Api.Json("No student records found with the provided information in " + district.Name + ".\nAthlete school year: " + year);
                }
                var a = found[0];
                if (me.StudentIds.Contains(a.Id)) return Api.Json("This student association has already been made with this account");
                lock (s.Gate)
                {
                    me.StudentIds.Add(a.Id);
                    if (!a.GuardianIds.Contains(me.Id)) a.GuardianIds.Add(me.Id);
                }
                return Api.Json(a.Guid.ToString());
            });
            g.MapGet("/Student/GetStudentDistrictGuidByID", (HttpContext ctx) =>
            {
                var d = ctx.S().District(ctx.QInt("DistrictId"));
                return d == null ? Api.Error("District not found.", 404) : Api.Json(new { GuidID = d.Guid });
            });
            g.MapGet("/Student/RemoveStudent", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = s.UserByIdOrGuid(ctx.Q("userId")) ?? ctx.Me(); int main = ctx.QInt("StudentMainItemID");
                var a = s.Data.Athletes.FirstOrDefault(x => x.MainItemId == main || x.Id == main);
                if (a == null || !me.StudentIds.Contains(a.Id)) return Api.Json("Student not found.");
                lock (s.Gate) { me.StudentIds.Remove(a.Id); a.GuardianIds.Remove(me.Id); }
                return Api.Json(true);
            });
            g.MapGet("/Student/GetDistrictModetype", (HttpContext ctx) =>
            {
                var s = ctx.S(); var d = s.Data.Districts.FirstOrDefault(x => x.Guid == ctx.QGuid("districtGuid"));
                return Api.Json(d?.ModeType ?? 1);
            });
            // The app's list of AthleteEligibilityModel: fine arts first, then sports, the sports one
            // with a row per team of the student (SportLevelEligibility).
            g.MapGet("/Student/GetStudentEligibility", (HttpContext ctx) =>
            {
                var s = ctx.S(); var a = s.AthleteByIdOrGuid(ctx.Q("AthleteGuid"));
                if (a == null) return Results.NotFound();
                if (s.District(s.School(a.SchoolId).DistrictId).Guid != ctx.QGuid("districtGuid")) return Api.Json("Invalid District GUID!");
                var season = s.Data.Seasons.OrderByDescending(x => x.Year).FirstOrDefault();
                var levels = a.TeamIds.Select(s.Team).Where(t => t != null)
                    .Select(t => new LorvaRel.Objects.AthleteSport { AthleteId = a.Id, SeasonId = t.SeasonId, SportName = s.Sport(t.SportId).Name + " - " + s.Level(t.LevelId).Name, Eligible = a.Eligible }).ToList();
                object Record(List<LorvaRel.Objects.AthleteSport> rows) => new { GeneralEligible = a.Eligible, OnlineFormYear = season?.Year ?? 0, OnlineFormYearText = season?.YearText ?? "", SportLevelEligibility = rows };
                return Api.Json(new[] { Record(new List<LorvaRel.Objects.AthleteSport>()), Record(levels) });
            });
            // The sports of the student's school in the app's SportActivities groups (Male, Female,
            // Combined); a sport is selected when the student plays on one of its teams or the parent
            // chose it (an activity { Kind: "sport", SportID }).
            g.MapGet("/Student/GetSchoolSports", (HttpContext ctx) =>
            {
                var s = ctx.S(); var a = s.AthleteByIdOrGuid(ctx.Q("StudentID"));
                if (a == null) return Results.NotFound();
                List<Sport> sports; List<int> chosen;
                lock (s.Gate)
                {
                    sports = s.Data.Teams.Where(t => t.SchoolId == a.SchoolId).Select(t => s.Sport(t.SportId)).Distinct().OrderBy(x => x.Name).ToList();
                    chosen = a.TeamIds.Select(t => s.Team(t)?.SportId ?? 0).Concat(a.Activities.Where(x => x.Str("Kind") == "sport").Select(x => x.Int("SportID"))).ToList();
                }
                object Item(Sport x) => new { Id = x.Id, SportName = x.Name, Gender = x.Gender, SportAbrv = x.Name.Substring(0, Math.Min(3, x.Name.Length)).ToUpperInvariant(), SortOrder = x.Id.ToString(), Active = true, IsSelected = chosen.Contains(x.Id) };
                return Api.Json(new
                {
                    Male = sports.Where(x => x.Gender == "Boys").Select(Item).ToList(),
                    Female = sports.Where(x => x.Gender == "Girls").Select(Item).ToList(),
                    Combined = sports.Where(x => x.Gender != "Boys" && x.Gender != "Girls").Select(Item).ToList(),
                    SelectedSportsName = sports.Where(x => chosen.Contains(x.Id)).Select(x => x.Name).ToList(),
                });
            });
            // { LoggedInStudentId, SchoolGUID, parentSelectedActvityID: [sport ids], parentNotSelectedActvityID: [sport ids] }.
            g.MapPost("/Student/SaveGeneralActivities", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx); var me = ctx.Me();
                var a = s.AthleteByIdOrGuid(b.Str("LoggedInStudentId"));
                if (a == null || !me.StudentIds.Contains(a.Id)) return Api.Error("Student not found.", 404);
                var ids = (b.Get("parentSelectedActvityID") as JArray ?? new JArray()).Select(x => (int)x).ToList();
                lock (s.Gate)
                {
                    a.Activities.RemoveAll(x => x.Str("Kind") == "sport");
                    a.Activities.AddRange(ids.Where(id => s.Sport(id) != null).Select(id => new JObject { ["Kind"] = "sport", ["SportID"] = id }));
                }
                return Api.Json(true);
            });
            g.MapGet("/Student/GetWebViewAccess", () => Api.Json(new { isWebView = false }));
            g.MapGet("/Student/GetDisttrciHealthTracking", (HttpContext ctx) => Api.Json(false));
            g.MapGet("/Student/GetStudentFormLinkGetDistrictInfo_RealTime", (HttpContext ctx) =>
            {
                var s = ctx.S(); var d = s.Data.Districts.FirstOrDefault(x => x.Guid == ctx.QGuid("districtGuid"));
                // The app's StudentFormLinkModel.
                return d == null ? Results.NotFound() : Api.Json(new
                {
                    FormsLogo = "", IsRequireParentAccount = false, IsHideParentAccount = false, IsHideAds = false,
                    OrgId = d.HealthPartnerGuid == Guid.Empty ? "" : d.HealthPartnerGuid.ToString(), OrgName = d.HealthPartnerName ?? "",
                    DistrictModeType = d.ModeType, IsEnableHealthTracking = false, IsAllowFormViewing = true,
                    HealthcarePartnerLogo = "", HealthcarePartnerURL = "", DistrictId = d.Id, DistrictGuid = d.Guid.ToString(), DistrictName = d.Name,
                    DistrictValue = d.Id.ToString(), IsDistrictSelected = true,
                });
            });
            // The district's forms (seed Forms) as the app's StudentFormMiniCell, paper forms of the
            // forms location (1); a form is in when the coach checked it, or by default when required.
            g.MapGet("/Student/GetStudentFormsByID", (HttpContext ctx) =>
            {
                var s = ctx.S(); var a = s.AthleteByIdOrGuid(ctx.Q("StudentID"));
                if (a == null) return Results.NotFound();
                var d = s.District(s.School(a.SchoolId).DistrictId);
                lock (s.Gate)
                    return Api.Json(s.FormsOf(d.Id).Select(f =>
                    {
                        var saved = a.Activities.FirstOrDefault(x => x.Str("Kind") == "form" && x.Int("FormId") == f.Int("Id"));
                        bool done = saved != null ? saved.Bool("Active") : f.Bool("Required");
                        return new
                        {
                            ID = new Guid($"f0000000-0000-4000-8000-{f.Int("Id"):D12}"), AthFormID = f.Int("Id"), FormName = f.Str("Name"),
                            FormStatus = done ? "Approved" : "Missing", FormStatusDisplay = done ? "Approved" : "Missing", IsOnlineForm = false, UrlPrefix = f.Str("Link"),
                            FormLocation = 1, DistrictGuid = d.Guid,
                        };
                    }).ToList());
            });
            // The app's StudentStateFormsResponse: no state forms are kept here, so none is shown.
            g.MapGet("/Student/GetStudentStateForms", (HttpContext ctx) => Api.Json(new { isShowStateForms = false, message = "No state forms for this student." }));
        }

        public static object SchoolMini(Store s, School x)
        {
            var d = s.District(x.DistrictId);
            return new { ID = x.Id, SchoolID = x.Id, SchoolID_Int = x.Id, SchoolGuid = x.Guid, Name = x.Name, SchoolName = x.Name, City = x.City, State = x.State, Address = x.Address, Zip = x.Zip, DistrictID = d.Id, DistrictGuid = d.Guid, DistrictName = d.Name, Mascot = x.Mascot, IsDefaultDateFormat = d.UsingMonthNameDateFormat };
        }
    }
}
