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
            FirstName = u.FirstName, LastName = u.LastName, FullName = u.FullName, DisplayFullName = u.FullName, Name = u.FullName, SortName = u.SortName, Value = u.FullName,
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
                    // The district's mode from its teams, in the app's ModeType (MODE_TYPE) and DistrictModeType (DISTRICT_MODE_TYPE).
                    Shapes.Pair((int)UserDetail.MODE_TYPE, ((int)Shapes.DistrictMode(s, d)).ToString()),
                    Shapes.Pair((int)UserDetail.DISTRICT_MODE_TYPE, ((int)Shapes.DistrictMode(s, d) + 1).ToString()),
                    // The app reads "true" as a user of athletics (it then asks CheckUserFineArtsActive for the
                    // switch) and "false" as a user of fine arts only (the fine arts mode).
                    Shapes.Pair((int)UserDetail.SHOW_FINE_ARTS_SWITCH, s.TeamsOf(u).Any() && s.TeamsOf(u).All(t => s.Sport(t.SportId).ModeType == 2) ? "false" : "true"),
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
                bool on = u.CanViewConfidential;
                return Api.Json(new { IsAthleticsFormsEnabled = on, IsFormsEnabledForDistrict = on, IsFineArtsFormsEnabled = on, IsAlternateAthleticsFormsEnabled = on, IsAlternateFineArtsFormsEnabled = on });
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
                // Active marks a fine arts activity: in a district of both the app lists the active ones in
                // the fine arts mode and the others in the athletics mode.
                return Api.Json(sports.Select(x => new LorvaRel.Objects.IDValuePair { ID = x.Id, Value = x.Name, Active = x.ModeType == 2 }).ToList());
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
                // The school's staff (UserFullNameSearchResult in the app), for a chat's sport employees.
                var found = s.Data.Users.Where(u => Kinds.IsSchoolUser(u.Kind) && (school <= 0 || u.SchoolIds.Contains(school)) && u.FullName.Contains(name, StringComparison.OrdinalIgnoreCase))
                    .Select(u => new { UserId = u.Guid, FullName = u.FullName, UserType = ((dynamic)UserCell(s, u)).UserTypeName });
                return Api.Json(found);
            });
            g.MapGet("/User/Provider/{guid}", (HttpContext ctx, string guid) =>
            {
                var s = ctx.S(); var u = s.UserByIdOrGuid(guid);
                if (u == null) return Results.NotFound();
                var d = s.DistrictOf(u);
                return Api.Json(new
                {
                    UserGuid = u.Guid, OrgGuid = u.OrgGuid, OrganizationName = d.HealthPartnerName, Name = u.FullName, FirstName = u.FirstName, LastName = u.LastName, Email = u.Email, IsProvider = u.Kind == Kinds.Health,
                    // The app's Provider: its role, organisation, phone and specialties.
                    RoleType = ((dynamic)UserCell(s, u)).UserTypeName, OrgName = d.HealthPartnerName, PhoneNumber = u.Phone, SecondarySpecialties = new object[0],
                });
            });
            g.MapGet("/User/Info/{guid}", (HttpContext ctx, string guid) =>
            {
                var s = ctx.S(); var u = s.UserByIdOrGuid(guid);
                // The user's info as the details page reads it (firstName, lastName, cellPhone, email, accessLevel).
                return u == null ? Results.NotFound() : Api.Json(new { firstName = u.FirstName, lastName = u.LastName, cellPhone = u.Phone, email = u.Email, accessLevel = ((dynamic)UserCell(s, u)).UserTypeName });
            });
            g.MapGet("/User/GetEmployeeDeletionMessage", (HttpContext ctx) =>
            {
                var s = ctx.S(); var u = s.UserByEmail(ctx.Q("email")) ?? ctx.Me(); var d = s.DistrictOf(u);
                // The app's GetSchoolEmployeeDeleteModel: the district that manages the account and its athletic director's email.
                var ad = s.UserById(d.AthleticDirectorId);
                return Api.Json(new { IsRequestByAd = ad != null && ad.Id == u.Id, DistrictName = d.Name, AdEmail = ad?.Email, ErrorMessage = ad == null ? "The district has no athletic director." : null });
            });

            // Default school year.
            g.MapGet("/User/GetUsersDefaultYear", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); int c = s.Data.Seasons.Max(x => x.Year); int y = me.DefaultYear ?? c;
                return Api.Json(new { DefaultYear = y, DefaultYearText = $"{y}-{y + 1}", Year = y, CurrentYear = c, CurrentYearText = $"{c}-{c + 1}", FutureYear = c + 1, FutureYearText = $"{c + 1}-{c + 2}" });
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
            return s.Data.Users.Where(u => !u.Deleted && Kinds.IsSchoolUser(u.Kind) && u.Id != me.Id && u.DistrictId == me.DistrictId
                    && (sc.Count == 0 || u.SchoolIds.Any(sc.Contains))
                    && (sp.Count == 0 || u.SportIds.Count == 0 || u.SportIds.Any(sp.Contains)))
                .Select(u => UserCell(s, u)).ToList();
        }

        static List<object> FindUsers(Store s, UserRecord me, string name)
        {
            name = (name ?? "").Trim();
            return s.Data.Users.Where(u => !u.Deleted && u.Id != me.Id && u.DistrictId == me.DistrictId && (Kinds.IsSchoolUser(u.Kind) || u.Kind == Kinds.Health)
                    && (name.Length == 0 || u.FullName.Contains(name, StringComparison.OrdinalIgnoreCase) || u.Email.Contains(name, StringComparison.OrdinalIgnoreCase)))
                .Select(u => UserCell(s, u)).ToList();
        }

        /// <summary>An equipment record as the app's FAEquipment (FAEquipmentCell).</summary>
        static LorvaRel.Objects.FAEquipment EquipmentCell(Store s, EquipmentRecord e) => new LorvaRel.Objects.FAEquipment
        {
            ID = e.Id, EquipName = e.Name, SchoolName = s.School(e.SchoolId)?.Name ?? "", ProgramName = e.Type ?? "",
            // The list shows CountOfChecked as the count available: the items not checked out.
            Quantity = e.Items.Count, CountOfChecked = e.Items.Count(i => !i.AthleteId.HasValue && !i.LoanedSchoolId.HasValue && !i.OutOfService),
        };

        /// <summary>An equipment item as the app's FAEquipmentItem (FAEquipmentItemCell).</summary>
        static LorvaRel.Objects.FAEquipmentItem ItemCell(Store s, EquipmentRecord e, EquipmentItem i)
        {
            var a = i.AthleteId.HasValue ? s.Athlete(i.AthleteId.Value) : null; var loan = i.LoanedSchoolId.HasValue ? s.School(i.LoanedSchoolId.Value) : null;
            return new LorvaRel.Objects.FAEquipmentItem
            {
                ID = i.Id, ItemNumber = i.Number, Make = e.Name, Model = e.Type ?? "", Vendor = "", SizeName = i.Size ?? "",
                Serial = i.Number, SerialNumber = i.Number, ImageName = string.IsNullOrEmpty(e.Image) ? "" : ImageName(e), IsChecked = a != null || loan != null,
                // The app offers checking out or in (by IsChecked) only for an item available for checkout.
                AvailableForCheckout = !i.OutOfService, LoanedStatus = loan != null, SchoolStudentName = a?.FullName ?? loan?.Name ?? "",
            };
        }

        static string ImageName(EquipmentRecord e) => "equipment-" + e.Id;

        /// <summary>The app's EquipmentCountInfo: the items of each fine arts inventory type (FAEquipmentType).</summary>
        static object EquipmentCounts(IEnumerable<EquipmentRecord> eq)
        {
            var list = eq.ToList();
            int Count(LorvaRel.Objects.Enums.FAEquipmentType t) => list.Where(e => e.InventoryType == (int)t).Sum(e => e.Items.Count);
            return new
            {
                InstrumentsCount = Count(LorvaRel.Objects.Enums.FAEquipmentType.Instruments),
                UniformsCount = Count(LorvaRel.Objects.Enums.FAEquipmentType.Uniforms),
                MiscellaneousCount = Count(LorvaRel.Objects.Enums.FAEquipmentType.Misc),
            };
        }

        static void EquipmentRoutes(RouteGroupBuilder g)
        {
            g.MapGet("/User/GetFAEquipmentCount", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me();
                return Api.Json(EquipmentCounts(me.InventoryPermission ? s.Data.Equipment.Where(e => me.SchoolIds.Contains(e.SchoolId) && (e.SportId == 0 || me.SportIds.Count == 0 || me.SportIds.Contains(e.SportId))) : Enumerable.Empty<EquipmentRecord>()));
            });
            g.MapGet("/User/GetFAEquipment", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); int type = ctx.QInt("inventoryType"); int school = ctx.QInt("schoolId"); int activity = ctx.QInt("activityID");
                if (!me.InventoryPermission) return Api.Json(new object[0]);
                var eq = s.Data.Equipment.Where(e => me.SchoolIds.Contains(e.SchoolId) && (type <= 0 || e.InventoryType == type) && (school <= 0 || e.SchoolId == school) && (activity <= 0 || e.SportId == 0 || e.SportId == activity));
                return Api.Json(eq.Select(e => EquipmentCell(s, e)).ToList());
            });
            g.MapGet("/User/GetFAEquipmentItems", (HttpContext ctx) =>
            {
                var s = ctx.S(); var e = s.Data.Equipment.FirstOrDefault(x => x.Id == ctx.QInt("equipmentId"));
                lock (s.Gate) return Api.Json(e == null ? new List<LorvaRel.Objects.FAEquipmentItem>() : e.Items.Select(i => ItemCell(s, e, i)).ToList());
            });
            // The app's SchoolStudentSearchResultList: { ID, SearchType (0 student, 2 school), SID, FullNameSID }.
            g.MapGet("/User/GetSchoolsOrStudentsForCheckingInOutEquipment", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); bool loaned = ctx.QBool("isLoaned"); var text = ctx.Q("nameSearch") ?? "";
                if (loaned)
                    return Api.Json(s.Data.Schools.Where(x => x.DistrictId == me.DistrictId && x.Id != ctx.QInt("schoolId") && x.Name.Contains(text, StringComparison.OrdinalIgnoreCase))
                        .Select(x => new { ID = x.Id, SearchType = 2, SID = "", FullNameSID = x.Name }).ToList());
                int school = ctx.QInt("schoolId"); int sport = ctx.QInt("sportId");
                var athletes = s.Data.Athletes.Where(a => (school <= 0 ? me.SchoolIds.Contains(a.SchoolId) : a.SchoolId == school)
                    && (sport <= 0 || a.TeamIds.Any(t => s.Team(t)?.SportId == sport))
                    && (a.FullName.Contains(text, StringComparison.OrdinalIgnoreCase) || (a.SID ?? "").Contains(text, StringComparison.OrdinalIgnoreCase)));
                return Api.Json(athletes.Select(a => new { ID = a.Id, SearchType = 0, SID = a.SID ?? "", FullNameSID = $"{a.LastName}, {a.FirstName} ({a.SID})" }).ToList());
            });
            g.MapPost("/User/CheckInOutFAEquipmentItem", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me();
                if (!me.InventoryPermission) return Api.Json("You do not have permission to check equipment in or out.");
                var e = s.Data.Equipment.FirstOrDefault(x => x.Id == ctx.QInt("instrumentId", "equipmentId"));
                var item = e?.Items.FirstOrDefault(i => i.Id == ctx.QInt("itemId"));
                if (item == null) return Api.Json("Item not found.");
                if (item.OutOfService) return Api.Json("This item is out of service.");
                bool checkingOut = ctx.QBool("isCheckingOut");
                lock (s.Gate)
                {
                    if (checkingOut)
                    {
                        if (item.AthleteId.HasValue || item.LoanedSchoolId.HasValue) return Api.Json("This item is already checked out.");
                        int athlete = ctx.QInt("athleteId"), school = ctx.QInt("loanedSchoolId");
                        if (athlete <= 0 && school <= 0) return Api.Json("Choose an athlete or a school.");
                        item.AthleteId = athlete > 0 ? athlete : null; item.LoanedSchoolId = school > 0 ? school : null; item.CheckedOutOn = DateTime.Now;
                    }
                    else
                    {
                        item.AthleteId = null; item.LoanedSchoolId = null; item.CheckedOutOn = null;
                    }
                }
                // The app counts an answer that holds "success" as done.
                return Api.Json("success");
            });
            // An item's picture: the equipment of the inventory type whose ImageName the item carried (fName).
            g.MapGet("/User/GetFAEquipmentImage", (HttpContext ctx) =>
            {
                var e = ctx.S().Data.Equipment.FirstOrDefault(x => x.InventoryType == ctx.QInt("inventoryType") && !string.IsNullOrEmpty(x.Image) && ImageName(x) == ctx.Q("fName"));
                return e == null ? Results.NotFound() : Results.File(Convert.FromBase64String(e.Image), "image/png");
            });

        }

        static void PerformanceRoutes(RouteGroupBuilder g)
        {
            // The team's items ("true", the Team option) or those its athletes track for themselves ("false", the Athlete option: Individual).
            g.MapGet("/User/GetPerformanceTrackedItems/{team:int}/{**rest}", (HttpContext ctx, int team, string rest) =>
            {
                var s = ctx.S(); var t = s.Team(team); bool individual = string.Equals(rest, "false", StringComparison.OrdinalIgnoreCase);
                var items = s.Data.PerformanceTrackers.Where(p => (t == null || (int)p["SportId"] == t.SportId) && p.Bool("Individual") == individual);
                return Api.Json(items.Select(p => Shapes.Pair((int)p["Id"], (string)p["Name"] + " (" + (string)p["Unit"] + ")")));
            });
            // The year is the app's season of the tracker: 1 July of the year to 30 June of the next. The last part is the Team option's flag.
            g.MapGet("/User/GetAthlete_PerformanceTrackerList/{team:int}/{year:int}/{item:int}/{**athletes}", (HttpContext ctx, int team, int year, int item, string athletes) =>
                Api.Json(TrackerList(ctx.S(), team, item, athletes, new DateTime(year, 7, 1), new DateTime(year + 1, 6, 30), !string.Equals(athletes, "false", StringComparison.OrdinalIgnoreCase))));
            g.MapGet("/User/GetAthlete_PerformanceTrackerListByDate", (HttpContext ctx) =>
                Api.Json(TrackerList(ctx.S(), ctx.QInt("teamId"), ctx.QInt("itemId"), ctx.Q("athleteId"), DateTime.TryParse(ctx.Q("startDate"), out var a) ? a : null, DateTime.TryParse(ctx.Q("endDate"), out var b) ? b : null,
                    !string.Equals(ctx.Q("IsAthlete"), "false", StringComparison.OrdinalIgnoreCase))));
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

        static List<object> TrackerList(Store s, int team, int item, string athletes, DateTime? from, DateTime? to, bool teamOption)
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
                        // The app's PerformanceTrackerListItemMobile: SID and TrackerEntryList (TrackerEntry: Date as MM/dd/yyyy, Value).
                        // The Team option's list is led by the item's own entry (Date "ItemDate"), which the app leaves out of the rows,
                        // then the results, oldest first. The Athlete option shows an athlete's first entry only: his latest result, or
                        // today's to enter.
                        SID = a.SID,
                        TrackerEntryList = teamOption
                            ? results.AsEnumerable().Reverse().Select(r => Entry((DateTime)r["RecordDate"], (string)r["RecordResult"])).Prepend(new { Date = "ItemDate", Value = "" }).ToList()
                            : results.Count > 0 ? results.Select(r => Entry((DateTime)r["RecordDate"], (string)r["RecordResult"])).ToList() : new[] { Entry(DateTime.Today, "") }.ToList(),
                    });
                }
            }
            return list;
        }

        static object Entry(DateTime date, string value) => new { Date = date.ToString("MM/dd/yyyy", System.Globalization.CultureInfo.InvariantCulture), Value = value };

        /// <summary>The app's AttendanceTrackerSettingsResponse, from the district's attendance settings.</summary>
        static object AttendanceSettings(Store s, UserRecord me)
        {
            var d = s.DistrictOf(me);
            return new { IsTrackMinutes = d.AttendanceTrackMinutes ? 1 : 0, IsNoteToParent = d.AttendanceNoteToParent ? 1 : 0, DefaultMinutes = d.AttendanceDefaultMinutes };
        }

        /// <summary>
        /// The athletes whose attendance a request covers: those on teams of the given schools,
        /// sports, levels and teams (each list empty for all) that the user works with.
        /// </summary>
        static List<Athlete> AttendanceAthletes(Store s, UserRecord me, string schoolIds, string sportIds, string levelIds = null, string teamIds = null, string positionIds = null)
        {
            var schools = Ids(schoolIds).ToHashSet(); var sports = Ids(sportIds).ToHashSet(); var teams = Ids(teamIds).ToHashSet(); var levels = Ids(levelIds).ToHashSet();
            var positions = Ids(positionIds).Select(i => s.Data.Positions.FirstOrDefault(p => p.Id == i)?.Name).Where(n => n != null).ToHashSet(StringComparer.OrdinalIgnoreCase);
            var mine = s.TeamsOf(me).Select(t => t.Id).ToHashSet();
            return s.Data.Athletes.Where(a => (schools.Count == 0 || schools.Contains(a.SchoolId)) && (positions.Count == 0 || positions.Contains(a.Position ?? ""))
                    && a.TeamIds.Where(mine.Contains).Select(s.Team).Any(t => t != null && (sports.Count == 0 || sports.Contains(t.SportId)) && (teams.Count == 0 || teams.Contains(t.Id)) && (levels.Count == 0 || levels.Contains(t.LevelId))))
                .OrderBy(a => a.LastName).ThenBy(a => a.FirstName).ToList();
        }

        static JObject Mark(Store s, int athlete, DateTime date, int entry) =>
            s.Attendance.LastOrDefault(r => (int)r["AthleteID"] == athlete && ((DateTime)r["Date"]).Date == date.Date && (entry <= 0 || (int)r["Entry"] == entry));

        static void AttendanceRoutes(RouteGroupBuilder g)
        {
            // Body: AttendanceTrackerSettingsRequest { SchoolYear, SchoolId, SportId, ModeType }.
            g.MapPost("/User/GetAttendanceTrackerSettings/{**rest}", (HttpContext ctx) => Api.Json(AttendanceSettings(ctx.S(), ctx.Me())));
            // Body: AttendanceTrackerRequest. The number of entries already taken on that day for
            // the athletes of the school and sport (0 when none); the app offers one more.
            g.MapPost("/User/GetAttendanceLevelRepeatMaxEntry/{**rest}", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx);
                var date = (b.Date("AttendanceDate") ?? DateTime.Today).Date;
                var ids = AttendanceAthletes(s, ctx.Me(), b.Str("SchoolIDs"), b.Str("SportIDs")).Select(a => a.Id).ToHashSet();
                lock (s.Gate)
                    return Api.Json(s.Attendance.Where(r => ids.Contains((int)r["AthleteID"]) && ((DateTime)r["Date"]).Date == date).Select(r => (int)r["Entry"]).DefaultIfEmpty(0).Max());
            });
            // The event type (AttendanceType: 1 pre, 2 regular, 3 post) saved with that day's entry;
            // a new entry is a regular one.
            g.MapPost("/User/GetAttendanceLevelType/{**rest}", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx);
                var date = (b.Date("AttendanceDate") ?? DateTime.Today).Date; int entry = b.Int("AttendanceLevelRepeatEntry");
                var ids = AttendanceAthletes(s, ctx.Me(), b.Str("SchoolIDs"), b.Str("SportIDs")).Select(a => a.Id).ToHashSet();
                lock (s.Gate)
                {
                    var rec = s.Attendance.LastOrDefault(r => ids.Contains((int)r["AthleteID"]) && ((DateTime)r["Date"]).Date == date && (int)r["Entry"] == entry);
                    return Api.Json(rec == null ? (int)LorvaRel.Objects.Enums.AttendanceType.Regular : (int)rec["LevelType"]);
                }
            });
            // The athletes with their mark for the day and entry, as the app's
            // StudentAttendanceInfoObject (AttendanceStatus "P", "U", "E", or null when unmarked).
            g.MapPost("/User/GetStudentsForAttendanceTracker/{**rest}", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx); var me = ctx.Me();
                if (!me.AttendancePermission) return Api.Json(new object[0]);
                var date = (b.Date("AttendanceDate") ?? ParseRange(b.Str("DateRange")) ?? DateTime.Today).Date;
                int entry = b.Int("AttendanceLevelRepeatEntry");
                var athletes = AttendanceAthletes(s, me, b.Str("SchoolIDs"), b.Str("SportIDs"), b.Str("LevelIDs"), b.Str("TeamIDs"));
                lock (s.Gate)
                    return Api.Json(athletes.Select(a => new LorvaRel.Objects.StudentAttendanceInfoObject
                    {
                        StudentLinkId = a.Id, StudentFirstName = a.FirstName, StudentMiddleName = "", StudentLastName = a.LastName,
                        Grade = a.Grade.ToString(), Gender = a.Gender, AttendanceStatus = Mark(s, a.Id, date, entry)?["Status"]?.ToString(),
                    }).ToList());
            });
            // Body: the app's AttendanceRequestInfo { SchoolId, Sport, AttendanceDate, AttendanceLevelType,
            // AttendanceLevelRepeatEntry { ID }, Duration, StudentList [{ StudentLinkId, AttendanceStatusForDate }] }.
            // Answers true when saved (the app compares the answer with "true").
            g.MapPost("/User/ModifyAttendance/{**rest}", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx); var me = ctx.Me();
                if (!me.AttendancePermission) return Api.Error("You do not have permission to take attendance.", 403);
                var list = (b.Get("StudentList") as JArray)?.Children().ToList() ?? new List<JToken>();
                var date = (b.Date("AttendanceDate") ?? DateTime.Today).Date;
                int entry = b.Get("AttendanceLevelRepeatEntry") is JObject e ? e.Int("ID") : b.Int("AttendanceLevelRepeatEntry");
                if (entry <= 0) entry = 1;
                int levelType = b.Int("AttendanceLevelType", "AttendanceLevelTypeID");
                if (levelType <= 0) levelType = (int)LorvaRel.Objects.Enums.AttendanceType.Regular;
                int sport = b.Get("Sport") is JObject sp ? sp.Int("ID") : 0;
                var allowed = AttendanceAthletes(s, me, b.Int("SchoolId") > 0 ? b.Int("SchoolId").ToString() : null, sport > 0 ? sport.ToString() : null).Select(a => a.Id).ToHashSet();
                var marks = new List<(int Athlete, string Status)>();
                foreach (var x in list)
                {
                    int athlete = x.Int("StudentLinkId");
                    var status = (x.Str("AttendanceStatusForDate") ?? "").Trim().ToUpperInvariant();
                    if (!allowed.Contains(athlete)) return Api.Error("A student in the list is not on your teams.", 403);
                    if (status != "P" && status != "U" && status != "E") return Api.Error("Every student needs a mark: present, unexcused or excused.");
                    marks.Add((athlete, status));
                }
                if (marks.Count == 0) return Api.Error("No students to save.");
                lock (s.Gate)
                {
                    s.Attendance.RemoveAll(r => marks.Any(m => m.Athlete == (int)r["AthleteID"]) && ((DateTime)r["Date"]).Date == date && (int)r["Entry"] == entry);
                    foreach (var m in marks)
                        s.Attendance.Add(new JObject
                        {
                            ["AthleteID"] = m.Athlete, ["Date"] = date, ["Entry"] = entry, ["LevelType"] = levelType, ["Status"] = m.Status,
                            ["Duration"] = b.Str("Duration") ?? "", ["SchoolID"] = b.Int("SchoolId"), ["SportID"] = sport, ["By"] = me.Id,
                        });
                }
                return Api.Json(true);
            });
        }

        static DateTime? ParseRange(string range)
        {
            if (string.IsNullOrEmpty(range)) return null;
            return DateTime.TryParse(range.Trim('[', ']').Split(',')[0], out var d) ? d : null;
        }
    }
}
