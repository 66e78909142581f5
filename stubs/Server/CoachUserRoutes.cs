// The backend stand-in: the coach API's User routes (UserEndPointCoach): the signed-in school
// user's details and permissions, the school/sport/level/team lists, user search, equipment,
// performance tracker and attendance.
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class CoachUserRoutes
    {
        /// <summary>
        /// The item numbers of the user detail answer (the app's UserDetailAPI enum must use the same).
        /// </summary>
        public enum UserDetail
        {
            GUID = 1, UsingMonthNameDateFormat = 2, AthleticDirectorID = 3, UserType = 4, DistrictID = 5,
            SchoolsAndSports = 6, HEALTH_PARTNER = 7, MODE_TYPE = 8, DISTRICT_MODE_TYPE = 9, SHOW_FINE_ARTS_SWITCH = 10,
        }

        static IEnumerable<int> Ids(string csv) =>
            (csv ?? "").Split(new[] { ',', ' ', '|' }, StringSplitOptions.RemoveEmptyEntries).Select(x => int.TryParse(x, out var i) ? i : -1).Where(i => i > 0);

        static IEnumerable<School> SchoolsOf(Store s, UserRecord u) =>
            u.SchoolIds.Count > 0 ? u.SchoolIds.Select(s.School).Where(x => x != null) : s.Data.Schools.Where(x => x.DistrictId == u.DistrictId);

        static IEnumerable<Team> Teams(Store s, UserRecord u, int schoolId = 0, int sportId = 0, int levelId = 0) =>
            s.TeamsOf(u).Where(t => (schoolId <= 0 || t.SchoolId == schoolId) && (sportId <= 0 || t.SportId == sportId) && (levelId <= 0 || t.LevelId == levelId));

        public static object UserCell(Store s, UserRecord u) => new
        {
            ID = u.Id, UserID = u.Id, UserId = u.Id, UserGuid = u.Guid, UserGUID = u.Guid, Guid = u.Guid,
            FirstName = u.FirstName, LastName = u.LastName, FullName = u.FullName, Name = u.FullName, SortName = u.SortName, Value = u.FullName,
            Email = u.Email, EmailAddress = u.Email, Phone = u.Phone, UserType = u.UserType,
            UserTypeName = u.Kind == Kinds.Trainer ? "Athletic Trainer" : u.Kind == Kinds.AthleticDirector ? "Athletic Director" : u.Kind == Kinds.Coach ? (u.UserType == 15 ? "Head Coach" : "Assistant Coach") : u.Kind == Kinds.Health ? "Health Provider" : u.Kind == Kinds.Fan ? "Fan" : "Parent",
            SchoolName = string.Join(", ", u.SchoolIds.Select(i => s.School(i)?.Name)),
        };

        public static void Map(RouteGroupBuilder g)
        {
            g.MapGet("/User/GetUserDetailInfo/{guid}", (HttpContext ctx, string guid) =>
            {
                var s = ctx.S(); var u = s.UserByIdOrGuid(guid) ?? ctx.Me();
                var d = s.DistrictOf(u);
                var schoolsAndSports = string.Join("-", SchoolsOf(s, u).Select(sc =>
                {
                    var sports = s.Data.Teams.Where(t => t.SchoolId == sc.Id && (u.SportIds.Count == 0 || u.SportIds.Contains(t.SportId))).Select(t => t.SportId).Distinct();
                    return sc.Id + ":" + string.Join(",", sports);
                }));
                var partner = new { Name = d.HealthPartnerName, HealthPartnerName = d.HealthPartnerName, Guid = d.HealthPartnerGuid, HealthPartnerGuid = d.HealthPartnerGuid, OrgGuid = d.HealthPartnerGuid, IsActive = d.HealthPartnerGuid != Guid.Empty };
                var items = new List<object>
                {
                    Shapes.Pair((int)UserDetail.GUID, d.Guid.ToString()),
                    Shapes.Pair((int)UserDetail.UsingMonthNameDateFormat, d.UsingMonthNameDateFormat ? "true" : "false"),
                    Shapes.Pair((int)UserDetail.AthleticDirectorID, d.AthleticDirectorId.ToString()),
                    Shapes.Pair((int)UserDetail.UserType, u.UserType.ToString()),
                    Shapes.Pair((int)UserDetail.DistrictID, d.Id.ToString()),
                    Shapes.Pair((int)UserDetail.SchoolsAndSports, schoolsAndSports),
                    Shapes.Pair((int)UserDetail.HEALTH_PARTNER, Newtonsoft.Json.JsonConvert.SerializeObject(partner)),
                    Shapes.Pair((int)UserDetail.MODE_TYPE, d.ModeType.ToString()),
                    Shapes.Pair((int)UserDetail.DISTRICT_MODE_TYPE, "0"),
                    Shapes.Pair((int)UserDetail.SHOW_FINE_ARTS_SWITCH, s.Data.Teams.Any(t => u.SchoolIds.Contains(t.SchoolId) && s.Sport(t.SportId).ModeType == 2 && (u.SportIds.Count == 0 || u.SportIds.Contains(t.SportId))) ? "true" : "false"),
                };
                return Api.Json(items);
            });
            g.MapGet("/User/CheckUserFineArtsActive/{id}", (HttpContext ctx, string id) =>
            {
                var s = ctx.S(); var u = s.UserByIdOrGuid(id) ?? ctx.Me();
                bool fa = s.TeamsOf(u).Any(t => s.Sport(t.SportId).ModeType == 2);
                return Api.Text(fa ? "true" : "false");
            });
            g.MapGet("/User/GetUserAttendanceTrackerPermission/{id}", (HttpContext ctx, string id) =>
            {
                var u = ctx.S().UserByIdOrGuid(id) ?? ctx.Me();
                return Api.Json(new { AttendanceTrackerEnableForDistrict = true, IsAthleticsAttendanceTrackerEnabled = u.AttendancePermission, IsFineArtsAttendanceTrackerEnabled = u.AttendancePermission });
            });
            g.MapGet("/User/GetUserAthleticFormsPermission/{id}", (HttpContext ctx, string id) =>
            {
                var u = ctx.S().UserByIdOrGuid(id) ?? ctx.Me();
                return Api.Json(new { CanViewAthleticForms = u.CanViewConfidential, CanEditAthleticForms = u.CanViewConfidential, HasPermission = u.CanViewConfidential });
            });
            g.MapGet("/User/CanUserViewConfidentialForms", (HttpContext ctx) =>
            {
                var u = ctx.S().UserByIdOrGuid(ctx.Q("UserId")) ?? ctx.Me();
                return Api.Json(u.CanViewConfidential);
            });
            g.MapGet("/User/GetUserCompliance/{guid}", (HttpContext ctx, string guid) => Api.Json((ctx.S().UserByIdOrGuid(guid) ?? ctx.Me()).Compliant));
            g.MapGet("/User/GetSchoolLevel", (HttpContext ctx) =>
            {
                var s = ctx.S(); var u = s.UserByIdOrGuid(ctx.Q("UserId")) ?? ctx.Me();
                var levels = s.TeamsOf(u).Select(t => t.LevelId).Distinct().Select(s.Level).Where(l => l != null).OrderBy(l => l.Id);
                return Api.Json(levels.Select(l => Shapes.Pair(l.Id, l.Name)));
            });
            g.MapGet("/User/GetMySchools", (HttpContext ctx) =>
            {
                var s = ctx.S();
                return Api.Json(SchoolsOf(s, ctx.Me()).Select(x => Shapes.Check(x.Id, x.Name)));
            });
            g.MapGet("/User/GetSportsOfSelectedSchool/{school}/{**rest}", (HttpContext ctx, int school) =>
            {
                var s = ctx.S();
                var sports = Teams(s, ctx.Me(), school).Select(t => t.SportId).Distinct().Select(s.Sport).OrderBy(x => x.Name);
                return Api.Json(sports.Select(x => Shapes.Pair(x.Id, x.Name)));
            });
            g.MapPost("/User/GetLevelsOfSelectedSchoolAndSport/{**rest}", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx);
                var levels = Teams(s, ctx.Me(), b.Int("SchoolID"), b.Int("SportID")).Select(t => t.LevelId).Distinct().Select(s.Level).OrderBy(x => x.Id);
                return Api.Json(levels.Select(x => Shapes.Pair(x.Id, x.Name)));
            });
            g.MapPost("/User/GetTeamsOfSelectedSchoolAndSportAndLevel/{**rest}", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx);
                var teams = Teams(s, ctx.Me(), b.Int("SchoolID"), b.Int("SportID"), b.Int("LevelID"));
                return Api.Json(teams.Select(t => Shapes.Pair(t.Id, s.TeamTitle(t))));
            });
            g.MapGet("/User/GetStates_AllSchool", (HttpContext ctx) =>
            {
                var s = ctx.S();
                return Api.Json(s.Data.States.Where(st => s.Data.Districts.Any(d => d.StateId == st.Id)).Select(st => st.Abbreviation));
            });
            g.MapGet("/User/GetDistrictsOfState/{state}", (HttpContext ctx, string state) =>
            {
                var s = ctx.S(); var st = s.Data.States.FirstOrDefault(x => x.Abbreviation.Equals(state, StringComparison.OrdinalIgnoreCase) || x.Name.Equals(state, StringComparison.OrdinalIgnoreCase) || x.Id.ToString() == state);
                return Api.Json(s.Data.Districts.Where(d => st != null && d.StateId == st.Id).Select(d => Shapes.Pair(d.Id, d.Name)));
            });
            g.MapGet("/User/GetSchoolsOfDistrict/{id:int}", (HttpContext ctx, int id) => Api.Json(ctx.S().Data.Schools.Where(x => x.DistrictId == id).Select(x => Shapes.Pair(x.Id, x.Name))));
            g.MapGet("/User/GetSchoolsOfState/{state}", (HttpContext ctx, string state) =>
            {
                var s = ctx.S(); var st = s.Data.States.FirstOrDefault(x => x.Abbreviation.Equals(state, StringComparison.OrdinalIgnoreCase) || x.Name.Equals(state, StringComparison.OrdinalIgnoreCase));
                var districts = s.Data.Districts.Where(d => st != null && d.StateId == st.Id).Select(d => d.Id).ToHashSet();
                return Api.Json(s.Data.Schools.Where(x => districts.Contains(x.DistrictId)).Select(x => Shapes.Pair(x.Id, x.Name)));
            });
            g.MapGet("/User/GetAllSportsInSchool/{id:int}", (HttpContext ctx, int id) =>
            {
                var s = ctx.S();
                return Api.Json(s.Data.Teams.Where(t => t.SchoolId == id).Select(t => t.SportId).Distinct().Select(s.Sport).Select(x => Shapes.Pair(x.Id, x.Name)));
            });
            g.MapGet("/User/GetTeamsBySchoolSport/{school:int}/{sport:int}", (HttpContext ctx, int school, int sport) =>
            {
                var s = ctx.S();
                return Api.Json(s.Data.Teams.Where(t => t.SchoolId == school && t.SportId == sport).Select(t => Shapes.Pair(t.Id, s.TeamTitle(t))));
            });
            g.MapGet("/User/GetPositions", (HttpContext ctx) => Api.Json(ctx.S().Data.Positions.Select(p => Shapes.Check(p.Id, p.Name))));

            // Compose message pickers: schools, sports, levels, teams and the users among them.
            g.MapGet("/User/GetSportsOfSchools/{mode}/{schools}/{**rest}", (HttpContext ctx, int mode, string schools) =>
            {
                var s = ctx.S(); var ids = Ids(schools).ToHashSet();
                var sports = s.Data.Teams.Where(t => ids.Count == 0 || ids.Contains(t.SchoolId)).Select(t => s.Sport(t.SportId)).Distinct().OrderBy(x => x.Name);
                return Api.Json(sports.Select(x => Shapes.Check(x.Id, x.Name)));
            });
            g.MapGet("/User/GetLevelsForComposeMessage/{schools}/{sports}", (HttpContext ctx, string schools, string sports) =>
            {
                var s = ctx.S(); var sc = Ids(schools).ToHashSet(); var sp = Ids(sports).ToHashSet();
                var levels = s.Data.Teams.Where(t => (sc.Count == 0 || sc.Contains(t.SchoolId)) && (sp.Count == 0 || sp.Contains(t.SportId))).Select(t => s.Level(t.LevelId)).Distinct().OrderBy(x => x.Id);
                return Api.Json(levels.Select(x => Shapes.Check(x.Id, x.Name)));
            });
            g.MapGet("/User/GetTeamsForComposeMessage/{schools}/{sports}/{levels}", (HttpContext ctx, string schools, string sports, string levels) =>
            {
                var s = ctx.S(); var sc = Ids(schools).ToHashSet(); var sp = Ids(sports).ToHashSet(); var lv = Ids(levels).ToHashSet();
                var teams = s.Data.Teams.Where(t => (sc.Count == 0 || sc.Contains(t.SchoolId)) && (sp.Count == 0 || sp.Contains(t.SportId)) && (lv.Count == 0 || lv.Contains(t.LevelId)));
                return Api.Json(teams.Select(t => Shapes.Check(t.Id, s.School(t.SchoolId).Name + " - " + s.TeamTitle(t))));
            });
            g.MapGet("/User/GetUsersForComposeMessages/{schools}/{sports}/{**pos}", (HttpContext ctx, string schools, string sports) =>
                Api.Json(StaffOf(ctx.S(), ctx.Me(), schools, sports)));
            g.MapPost("/User/GetUsersForComposeMessages/{**rest}", async (HttpContext ctx) =>
            {
                var b = await Api.Body(ctx);
                return Api.Json(StaffOf(ctx.S(), ctx.Me(), b.Str("SchoolIDs"), b.Str("SportIDs")));
            });
            g.MapGet("/User/GetUsersByName/{name}", (HttpContext ctx, string name) => Api.Json(FindUsers(ctx.S(), ctx.Me(), name)));
            g.MapPost("/User/GetUsersByName/{**rest}", async (HttpContext ctx) =>
            {
                var b = await Api.Body(ctx);
                return Api.Json(FindUsers(ctx.S(), ctx.Me(), b.Str("SearchUserName", "Name")));
            });
            g.MapGet("/User/SearchByName", (HttpContext ctx) =>
            {
                var s = ctx.S(); int school = ctx.QInt("schoolId"); var name = ctx.Q("Name") ?? "";
                var found = s.Data.Athletes.Where(a => (school <= 0 || a.SchoolId == school) && a.FullName.Contains(name, StringComparison.OrdinalIgnoreCase))
                    .Select(a => new { ID = a.Id, AthleteID = a.Id, AthleteGuid = a.Guid, FullName = a.FullName, FirstName = a.FirstName, LastName = a.LastName, SchoolName = s.School(a.SchoolId)?.Name, IsAthlete = true, Grade = a.Grade });
                return Api.Json(found);
            });
            g.MapGet("/User/Provider/{guid}", (HttpContext ctx, string guid) =>
            {
                var s = ctx.S(); var u = s.UserByIdOrGuid(guid);
                if (u == null) return Results.NotFound();
                var d = s.DistrictOf(u);
                return Api.Json(new { UserGuid = u.Guid, OrgGuid = u.OrgGuid, OrganizationName = d.HealthPartnerName, Name = u.FullName, FirstName = u.FirstName, LastName = u.LastName, Email = u.Email, IsProvider = u.Kind == Kinds.Health });
            });
            g.MapGet("/User/Info/{guid}", (HttpContext ctx, string guid) =>
            {
                var s = ctx.S(); var u = s.UserByIdOrGuid(guid);
                return u == null ? Results.NotFound() : Api.Json(UserCell(s, u));
            });
            g.MapGet("/User/GetEmployeeDeletionMessage", (HttpContext ctx) =>
            {
                var u = ctx.S().UserByEmail(ctx.Q("email")) ?? ctx.Me();
                return Api.Json(new { Message = $"Deleting the account of {u.FullName} removes the sign-in for {u.Email}. Your school records stay with the district.", CanDelete = true });
            });

            // Default school year.
            g.MapGet("/User/GetUsersDefaultYear", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); int y = me.DefaultYear ?? s.Data.Seasons.Max(x => x.Year);
                return Api.Json(new { DefaultYear = y, DefaultYearText = $"{y}-{y + 1}", Year = y });
            });
            g.MapMethods("/User/UpdateDefaultYear/{**rest}", new[] { "PUT", "POST" }, async (HttpContext ctx, string rest) =>
            {
                var me = ctx.Me(); var b = await Api.Body(ctx);
                int y = b.Int("Year", "DefaultYear");
                if (y == 0 && int.TryParse((rest ?? "").Trim('/'), out var r)) y = r;
                if (y == 0) y = ctx.QInt("Year", "year");
                if (y == 0) return Api.Error("A year is required.");
                lock (ctx.S().Gate) me.DefaultYear = y;
                return Api.Json(true);
            });

            EquipmentRoutes(g);
            PerformanceRoutes(g);
            AttendanceRoutes(g);
        }

        static List<object> StaffOf(Store s, UserRecord me, string schools, string sports)
        {
            var sc = Ids(schools).ToHashSet(); var sp = Ids(sports).ToHashSet();
            return s.Data.Users.Where(u => Kinds.IsSchoolUser(u.Kind) && u.Id != me.Id && u.DistrictId == me.DistrictId
                    && (sc.Count == 0 || u.SchoolIds.Any(sc.Contains))
                    && (sp.Count == 0 || u.SportIds.Count == 0 || u.SportIds.Any(sp.Contains)))
                .Select(u => UserCell(s, u)).ToList();
        }

        static List<object> FindUsers(Store s, UserRecord me, string name)
        {
            name = (name ?? "").Trim();
            return s.Data.Users.Where(u => u.Id != me.Id && u.DistrictId == me.DistrictId && (Kinds.IsSchoolUser(u.Kind) || u.Kind == Kinds.Health)
                    && (name.Length == 0 || u.FullName.Contains(name, StringComparison.OrdinalIgnoreCase) || u.Email.Contains(name, StringComparison.OrdinalIgnoreCase)))
                .Select(u => UserCell(s, u)).ToList();
        }

        static object EquipmentCell(Store s, EquipmentRecord e) => new
        {
            ID = e.Id, EquipmentID = e.Id, EquipmentId = e.Id, InstrumentID = e.Id, Name = e.Name, EquipmentName = e.Name, Description = e.Name, Type = e.Type,
            SchoolID = e.SchoolId, SchoolName = s.School(e.SchoolId)?.Name, InventoryType = e.InventoryType,
            TotalCount = e.Items.Count, Total = e.Items.Count, CheckedOutCount = e.Items.Count(i => i.AthleteId.HasValue || i.LoanedSchoolId.HasValue),
            AvailableCount = e.Items.Count(i => !i.AthleteId.HasValue && !i.LoanedSchoolId.HasValue), ImageName = "",
        };

        static object ItemCell(Store s, EquipmentRecord e, EquipmentItem i)
        {
            var a = i.AthleteId.HasValue ? s.Athlete(i.AthleteId.Value) : null; var loan = i.LoanedSchoolId.HasValue ? s.School(i.LoanedSchoolId.Value) : null;
            return new
            {
                ID = i.Id, ItemID = i.Id, ItemId = i.Id, EquipmentID = e.Id, EquipmentName = e.Name, Number = i.Number, ItemNumber = i.Number, SerialNumber = i.Number,
                Size = i.Size ?? "", Condition = i.Condition ?? "", IsCheckedOut = a != null || loan != null, IsLoaned = loan != null,
                AthleteID = a?.Id ?? 0, AthleteName = a?.FullName ?? "", StudentName = a?.FullName ?? "", LoanedSchoolID = loan?.Id ?? 0, LoanedSchoolName = loan?.Name ?? "",
                CheckedOutTo = a?.FullName ?? loan?.Name ?? "", CheckedOutDate = i.CheckedOutOn,
            };
        }

        static void EquipmentRoutes(RouteGroupBuilder g)
        {
            g.MapGet("/User/GetFAEquipmentCount", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me();
                var eq = s.Data.Equipment.Where(e => me.SchoolIds.Contains(e.SchoolId)).ToList();
                return Api.Json(new
                {
                    EquipmentCount = eq.Where(e => e.InventoryType == 1).Sum(e => e.Items.Count), InstrumentCount = eq.Where(e => e.InventoryType == 2).Sum(e => e.Items.Count),
                    UniformCount = eq.Where(e => e.InventoryType == 3).Sum(e => e.Items.Count), TotalCount = eq.Sum(e => e.Items.Count), HasPermission = me.InventoryPermission,
                });
            });
            g.MapGet("/User/GetFAEquipment", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); int type = ctx.QInt("inventoryType"); int school = ctx.QInt("schoolId");
                if (!me.InventoryPermission) return Api.Json(new object[0]);
                var eq = s.Data.Equipment.Where(e => me.SchoolIds.Contains(e.SchoolId) && (type <= 0 || e.InventoryType == type) && (school <= 0 || e.SchoolId == school));
                return Api.Json(eq.Select(e => EquipmentCell(s, e)));
            });
            g.MapGet("/User/GetFAEquipmentItems", (HttpContext ctx) =>
            {
                var s = ctx.S(); var e = s.Data.Equipment.FirstOrDefault(x => x.Id == ctx.QInt("equipmentId"));
                return Api.Json(e == null ? new List<object>() : e.Items.Select(i => ItemCell(s, e, i)).ToList());
            });
            g.MapGet("/User/GetSchoolsOrStudentsForCheckingInOutEquipment", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); bool loaned = ctx.QBool("isLoaned"); var text = ctx.Q("nameSearch") ?? "";
                if (loaned)
                    return Api.Json(s.Data.Schools.Where(x => x.DistrictId == me.DistrictId && x.Name.Contains(text, StringComparison.OrdinalIgnoreCase))
                        .Select(x => new { ID = x.Id, Name = x.Name, Value = x.Name, IsSchool = true }));
                int school = ctx.QInt("schoolId"); int sport = ctx.QInt("sportId");
                var athletes = s.Data.Athletes.Where(a => (school <= 0 ? me.SchoolIds.Contains(a.SchoolId) : a.SchoolId == school)
                    && (sport <= 0 || a.TeamIds.Any(t => s.Team(t)?.SportId == sport)) && a.FullName.Contains(text, StringComparison.OrdinalIgnoreCase));
                return Api.Json(athletes.Select(a => new { ID = a.Id, Name = a.FullName, Value = a.FullName, IsSchool = false, Grade = a.Grade, SchoolName = s.School(a.SchoolId)?.Name }));
            });
            g.MapPost("/User/CheckInOutFAEquipmentItem", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me();
                if (!me.InventoryPermission) return Api.Json(new { success = false, message = "You do not have permission to check equipment in or out." });
                var e = s.Data.Equipment.FirstOrDefault(x => x.Id == ctx.QInt("instrumentId", "equipmentId"));
                var item = e?.Items.FirstOrDefault(i => i.Id == ctx.QInt("itemId"));
                if (item == null) return Api.Json(new { success = false, message = "Item not found." });
                bool checkingOut = ctx.QBool("isCheckingOut");
                lock (s.Gate)
                {
                    if (checkingOut)
                    {
                        if (item.AthleteId.HasValue || item.LoanedSchoolId.HasValue) return Api.Json(new { success = false, message = "This item is already checked out." });
                        int athlete = ctx.QInt("athleteId"), school = ctx.QInt("loanedSchoolId");
                        if (athlete <= 0 && school <= 0) return Api.Json(new { success = false, message = "Choose an athlete or a school." });
                        item.AthleteId = athlete > 0 ? athlete : null; item.LoanedSchoolId = school > 0 ? school : null; item.CheckedOutOn = DateTime.Now;
                    }
                    else
                    {
                        item.AthleteId = null; item.LoanedSchoolId = null; item.CheckedOutOn = null;
                    }
                }
                return Api.Json(new { success = true, message = checkingOut ? "Item checked out." : "Item checked in.", item = ItemCell(s, e, item) });
            });
            g.MapGet("/User/GetFAEquipmentImage", () => Results.NotFound());
        }

        static void PerformanceRoutes(RouteGroupBuilder g)
        {
            g.MapGet("/User/GetPerformanceTrackedItems/{team:int}/{**rest}", (HttpContext ctx, int team) =>
            {
                var s = ctx.S(); var t = s.Team(team);
                var items = s.Data.PerformanceTrackers.Where(p => t == null || (int)p["SportId"] == t.SportId);
                return Api.Json(items.Select(p => Shapes.Pair((int)p["Id"], (string)p["Name"] + " (" + (string)p["Unit"] + ")")));
            });
            g.MapGet("/User/GetAthlete_PerformanceTrackerList/{team:int}/{year:int}/{item:int}/{**athletes}", (HttpContext ctx, int team, int year, int item, string athletes) =>
                Api.Json(TrackerList(ctx.S(), team, item, athletes, null, null)));
            g.MapGet("/User/GetAthlete_PerformanceTrackerListByDate", (HttpContext ctx) =>
                Api.Json(TrackerList(ctx.S(), ctx.QInt("teamId"), ctx.QInt("itemId"), ctx.Q("athleteId"), DateTime.TryParse(ctx.Q("startDate"), out var a) ? a : null, DateTime.TryParse(ctx.Q("endDate"), out var b) ? b : null)));
            g.MapPost("/User/ModifyPerformanceTrackerItem", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx);
                var entries = b is JArray arr ? arr.Children().ToList() : new List<JToken> { b };
                int saved = 0;
                lock (s.Gate)
                {
                    foreach (var e in entries)
                    {
                        int athlete = e.Int("AthleteID"), item = e.Int("TrackedItemID");
                        var date = e.Date("RecordDate") ?? DateTime.Today;
                        if (athlete <= 0 || item <= 0) continue;
                        var existing = s.PerformanceResults.FirstOrDefault(r => (int)r["AthleteID"] == athlete && (int)r["TrackedItemID"] == item && ((DateTime)r["RecordDate"]).Date == date.Date);
                        var result = e.Str("RecordResult") ?? "";
                        if (existing != null) existing["RecordResult"] = result;
                        else s.PerformanceResults.Add(new JObject { ["Id"] = s.NextId(), ["AthleteID"] = athlete, ["TeamID"] = e.Int("TeamID"), ["TrackedItemID"] = item, ["RecordDate"] = date.Date, ["RecordResult"] = result, ["EnteredBy"] = ctx.Me().Id });
                        saved++;
                    }
                }
                return Api.Json(saved > 0);
            });
        }

        static List<object> TrackerList(Store s, int team, int item, string athletes, DateTime? from, DateTime? to)
        {
            var wanted = Ids(athletes).ToHashSet();
            var list = new List<object>();
            lock (s.Gate)
            {
                foreach (var a in s.AthletesOfTeam(team).Where(a => wanted.Count == 0 || wanted.Contains(a.Id)))
                {
                    var results = s.PerformanceResults.Where(r => (int)r["AthleteID"] == a.Id && (int)r["TrackedItemID"] == item
                        && (from == null || (DateTime)r["RecordDate"] >= from.Value.Date) && (to == null || (DateTime)r["RecordDate"] <= to.Value.Date))
                        .OrderByDescending(r => (DateTime)r["RecordDate"]).ToList();
                    list.Add(new
                    {
                        ID = a.Id, AthleteID = a.Id, AthleteGuid = a.Guid, Name = a.FullName, FullName = a.FullName, FirstName = a.FirstName, LastName = a.LastName,
                        TrackedItemID = item, RecordResult = results.FirstOrDefault()?["RecordResult"]?.ToString() ?? "",
                        RecordDate = results.FirstOrDefault()?["RecordDate"], Date = results.FirstOrDefault()?["RecordDate"],
                        Trackers = results.Select(r => new { Date = (DateTime)r["RecordDate"], RecordDate = (DateTime)r["RecordDate"], RecordResult = (string)r["RecordResult"] }).ToList(),
                    });
                }
            }
            return list;
        }

        static void AttendanceRoutes(RouteGroupBuilder g)
        {
            g.MapPost("/User/GetAttendanceTrackerSettings/{**rest}", (HttpContext ctx) => Api.Json(new
            {
                IsEnabled = ctx.Me().AttendancePermission, AttendanceLevelType = 1, AttendanceLevelTypes = new[] { Shapes.Pair(1, "Practice"), Shapes.Pair(2, "Game") },
                MaxRepeatEntry = 2, AllowExcused = true,
            }));
            g.MapPost("/User/GetAttendanceLevelRepeatMaxEntry/{**rest}", (HttpContext ctx) => Api.Json(2));
            g.MapPost("/User/GetAttendanceLevelType/{**rest}", (HttpContext ctx) => Api.Json(new[] { Shapes.Pair(1, "Practice"), Shapes.Pair(2, "Game") }));
            g.MapPost("/User/GetStudentsForAttendanceTracker/{**rest}", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx); var me = ctx.Me();
                if (!me.AttendancePermission) return Api.Json(new object[0]);
                var schools = Ids(b.Str("SchoolIDs")).ToHashSet(); var sports = Ids(b.Str("SportIDs")).ToHashSet(); var teams = Ids(b.Str("TeamIDs")).ToHashSet(); var levels = Ids(b.Str("LevelIDs")).ToHashSet();
                var date = (b.Date("AttendanceDate") ?? ParseRange(b.Str("DateRange")) ?? DateTime.Today).Date;
                int entry = b.Int("AttendanceLevelRepeatEntry");
                var athletes = s.Data.Athletes.Where(a => (schools.Count == 0 || schools.Contains(a.SchoolId))
                    && a.TeamIds.Select(s.Team).Any(t => t != null && (sports.Count == 0 || sports.Contains(t.SportId)) && (teams.Count == 0 || teams.Contains(t.Id)) && (levels.Count == 0 || levels.Contains(t.LevelId))));
                lock (s.Gate)
                {
                    return Api.Json(athletes.Select(a =>
                    {
                        var rec = s.Attendance.LastOrDefault(r => (int)r["AthleteID"] == a.Id && ((DateTime)r["Date"]).Date == date && (int)r["Entry"] == entry);
                        return new
                        {
                            ID = a.Id, AthleteID = a.Id, StudentID = a.Id, AthleteGuid = a.Guid, Name = a.FullName, FullName = a.FullName, FirstName = a.FirstName, LastName = a.LastName,
                            Grade = a.Grade, AttendanceStatus = rec == null ? 0 : (int)rec["Status"], Status = rec == null ? 0 : (int)rec["Status"], IsPresent = rec != null && (int)rec["Status"] == 1,
                            IsAbsent = rec != null && (int)rec["Status"] == 2, IsExcused = rec != null && (bool)rec["Excused"], Comment = rec?["Comment"]?.ToString() ?? "",
                        };
                    }).ToList());
                }
            });
            g.MapPost("/User/ModifyAttendance/{**rest}", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx); var me = ctx.Me();
                if (!me.AttendancePermission) return Api.Error("You do not have permission to take attendance.", 403);
                var list = b is JArray arr ? arr.Children().ToList() : (b.Get("AthleteList") ?? b.Get("Students") ?? b.Get("AttendanceEntryList")) is JArray a2 ? a2.Children().ToList() : new List<JToken>();
                var date = (b.Date("AttendanceDate") ?? DateTime.Today).Date;
                int n = 0;
                lock (s.Gate)
                {
                    foreach (var e in list)
                    {
                        int athlete = e.Int("AthleteID", "StudentID", "ID");
                        if (athlete <= 0) continue;
                        var d = (e.Date("AttendanceDate", "Date") ?? date).Date;
                        int status = e.Int("AttendanceStatus", "Status");
                        if (status == 0) status = e.Bool("IsPresent") ? 1 : e.Bool("IsAbsent") ? 2 : 0;
                        s.Attendance.Add(new JObject { ["AthleteID"] = athlete, ["Date"] = d, ["Entry"] = e.Int("AttendanceLevelRepeatEntry"), ["Status"] = status, ["Excused"] = e.Bool("IsExcused"), ["Comment"] = e.Str("Comment") ?? "", ["By"] = me.Id });
                        n++;
                    }
                }
                return Api.Json(n > 0);
            });
        }

        static DateTime? ParseRange(string range)
        {
            if (string.IsNullOrEmpty(range)) return null;
            return DateTime.TryParse(range.Trim('[', ']').Split(',')[0], out var d) ? d : null;
        }
    }
}
