// The backend stand-in: the coach API's Athlete routes (AthleteEndPointCoach): athletes and roster
// search, student detail, eligibility, forms, files and notes, injuries (saved as the app's
// InjuryInfo), treatments (InjuryTreatment), special tests (the injury's references), coach notes,
// the injury reference data, and the public treatment mode; and the Main routes (school year,
// district seasons).
using Microsoft.AspNetCore.SignalR;
using Newtonsoft.Json.Linq;

namespace Server
{
    public static class AthleteRoutes
    {
        static readonly string[] Sides = { "Left", "Right", "Bilateral", "N/A" };

        /// <summary>The injury reference lists: header number, and the values (ids are header * 100 + n).</summary>
        static List<(int Header, int Id, string Value)> RefValues(Store s)
        {
            var list = new List<(int, int, string)>();
            void Add(int header, IEnumerable<string> values)
            {
                int n = 1;
                foreach (var v in values) list.Add((header, header * 100 + n++, v));
            }
            list.AddRange(s.Data.BodyParts.Select(b => (1, 100 + b.Id, b.Name)));
            Add(2, Sides);
            list.AddRange(s.Data.InjuryTypes.Select(b => (3, 300 + b.Id, b.Name)));
            Add(4, new[] { "Acute", "Chronic", "Recurrent" });
            Add(5, new[] { "Swelling", "Bruising", "Deformity", "None" });
            Add(6, new[] { "Point tenderness", "Crepitus", "Warmth", "None" });
            Add(7, new[] { "Ice", "Compression", "Elevation", "Rest" });
            list.AddRange(s.Data.TreatmentTypes.Select(b => (8, 800 + b.Id, b.Name)));
            Add(9, new[] { "Range of motion", "Strengthening", "Balance", "Stretching" });
            Add(10, new[] { "Anterior drawer", "Talar tilt", "Lachman", "McMurray" });
            Add(11, new[] { "Pain", "Swelling", "Limited motion", "Weakness" });
            Add(12, new[] { "Practice", "Game", "Conditioning", "Other" });
            Add(13, new[] { "Grass", "Artificial turf", "Court", "Track" });
            Add(14, new[] { "Return to play", "Physician referral", "Rest and reassess", "Rehabilitation" });
            Add(20, new[] { "Another player", "Ground", "Ball", "Equipment", "Other" });
            Add(23, s.Data.Levels.Select(l => l.Name));
            return list;
        }

        /// <summary>The headers of the Pro (EMR) lists, from the plain ones.</summary>
        static readonly Dictionary<int, int> ProHeader = new Dictionary<int, int> { [2] = 33, [4] = 34, [3] = 35, [1] = 36, [5] = 37, [6] = 38, [7] = 40, [8] = 41, [9] = 42, [13] = 43 };

        static object RefDetail(District d, int header, int id, string value, int sort, int? parent = null) => new
        {
            InjuryRefDetailId = id, InjuryRefHeader = header, DistrictId = d?.Id ?? 0, HeaderGroup = 0, MovementGroup = 0, STGroup = 0,
            PrimaryValue = value, SecondaryValue = "", TextValue = value, IntValue = (int?)null, DataType = 1, Active = true, SortOrder = (decimal)sort,
            ParentInjuryRefDetailID = parent,
        };

        static readonly string[] SubSites = { "Anterior", "Posterior", "Medial", "Lateral" };

        static string RefName(Store s, int id)
        {
            if (id > 3900000)
            {
                var site = RefValues(s).FirstOrDefault(r => r.Id == (id - 3900000) / 10).Value;
                int k = (id - 3900000) % 10;
                return site == null || k < 1 || k > SubSites.Length ? null : site + " - " + SubSites[k - 1];
            }
            return RefValues(s).FirstOrDefault(r => r.Id == id).Value;
        }

        static District DistrictOf(Store s, string key, UserRecord me)
        {
            if (Guid.TryParse(key ?? "", out var g) && g != Guid.Empty) return s.Data.Districts.FirstOrDefault(d => d.Guid == g) ?? s.DistrictOf(me);
            if (int.TryParse(key ?? "", out var i) && i > 0) return s.District(i) ?? s.DistrictOf(me);
            return s.DistrictOf(me);
        }

        static int SchoolYear(DateTime d) => d.Month >= 8 ? d.Year : d.Year - 1;

        static IEnumerable<Athlete> Visible(Store s, UserRecord me) =>
            s.Data.Athletes.Where(a => me.SchoolIds.Count == 0 ? s.School(a.SchoolId)?.DistrictId == me.DistrictId : me.SchoolIds.Contains(a.SchoolId));

        static List<JObject> InjuriesOf(Store s, Athlete a)
        {
            lock (s.Gate) return s.Injuries.Where(i => i.Int("AthleteID") == a.Id).OrderByDescending(i => i.Date("InjuryDateOffset") ?? DateTime.MinValue).ToList();
        }

        static bool Injured(Store s, Athlete a) => InjuriesOf(s, a).Any(i => i.Bool("IsOpen"));

        static bool OutOfPlay(Store s, Athlete a) => InjuriesOf(s, a).Any(i => i.Bool("IsOpen") && i.Int("StatusId") == 1);

        /// <summary>An athlete as the lists read him (Athlete, AthleteMobileModel).</summary>
        public static Dictionary<string, object> AthleteCell(Store s, Athlete a)
        {
            var school = s.School(a.SchoolId);
            var sports = a.TeamIds.Select(s.Team).Where(t => t != null).Select(t => s.Sport(t.SportId).Name).Distinct().ToList();
            return new Dictionary<string, object>
            {
                ["ID"] = a.Id, ["MainItem_ID"] = a.MainItemId, ["SID"] = a.SID, ["AthleteGuid"] = a.Guid, ["GUID"] = a.Guid, ["Name"] = a.FullName, ["FirstName"] = a.FirstName,
                ["LastName"] = a.LastName, ["Gender"] = a.Gender, ["Grade"] = a.Grade.ToString(), ["DoB"] = a.DOB, ["School"] = school?.Name, ["School_ID"] = a.SchoolId,
                ["SchoolID"] = a.SchoolId, ["SportDisplay"] = string.Join(", ", sports), ["PerformanceSports"] = new object[0],
                ["Injured"] = Injured(s, a) ? "Yes" : "No", ["Eligible"] = a.Eligible ? "Yes" : "No", ["PHY"] = a.Eligible ? "Yes" : "No",
                ["EnableConTexForInjuryInfo"] = false, ["IsFormsEligible"] = a.Eligible, ["IsInjuredUnableToParticipate"] = OutOfPlay(s, a),
                ["EnterYear"] = SchoolYear(DateTime.Today) - (a.Grade - 9), ["Position"] = a.Position, ["Jersey"] = a.Jersey, ["WarningNotes"] = a.WarningNotes ?? "",
            };
        }

        /// <summary>The athlete's detail (AthleteDetail) with the guardians and teams the profile tab shows.</summary>
        static Dictionary<string, object> Detail(Store s, Athlete a)
        {
            var d = AthleteCell(s, a);
            var guardians = a.GuardianIds.Select(s.UserById).Where(x => x != null).ToList();
            d["Birthdate"] = a.DOB; d["SchoolId"] = a.SchoolId; d["SchoolName"] = s.School(a.SchoolId)?.Name; d["Transfered"] = false;
            d["MedicalConditions"] = a.MedicalConditions ?? ""; d["ListMedications"] = a.Medications ?? "";
            d["DistrictGuid"] = s.District(s.School(a.SchoolId).DistrictId).Guid;
            d["Guardians"] = guardians.Select(g => new { Name = g.FullName, Email = g.Email, Phone = g.Phone, Guid = g.Guid }).ToList();
            d["Guardian1Name"] = guardians.FirstOrDefault()?.FullName ?? ""; d["Guardian1Email"] = guardians.FirstOrDefault()?.Email ?? "";
            d["Guardian1PhoneNumber"] = guardians.FirstOrDefault()?.Phone ?? "";
            d["Guardian2Name"] = guardians.Skip(1).FirstOrDefault()?.FullName ?? ""; d["Guardian2Email"] = guardians.Skip(1).FirstOrDefault()?.Email ?? "";
            d["Teams"] = a.TeamIds.Select(s.Team).Where(t => t != null).Select(t => Shapes.Team(s, t)).ToList();
            return d;
        }

        /// <summary>An injury as saved (InjuryInfo) with its counts brought up to date.</summary>
        static JObject InjuryOut(Store s, JObject i)
        {
            var o = (JObject)i.DeepClone();
            lock (s.Gate)
            {
                o["TreatmentCount"] = s.Treatments.Count(t => t.Int("InjuryId") == i.Int("InjuryID"));
                o["FileCount"] = s.Files.Count(f => f.Int("InjuryId") == i.Int("InjuryID"));
            }
            var refs = (i["InjuryReferences"] as JArray ?? new JArray()).Children<JObject>().ToList();
            string Ref(int header) => refs.Where(r => r.Int("InjuryRefHeader") == header || (ProHeader.TryGetValue(header, out var p) && r.Int("InjuryRefHeader") == p))
                .Select(r => r.Str("RefValue", "TextValue") ?? RefName(s, r.Int("InjuryRefDetailId"))).FirstOrDefault(v => !string.IsNullOrEmpty(v));
            o["AnatomicalSite"] = Ref(1) ?? ""; o["BodySide"] = Ref(2) ?? ""; o["InjuryType"] = Ref(3) ?? "";
            if (string.IsNullOrEmpty(o.Str("ChiefComplaint"))) o["ChiefComplaint"] = string.Join(" ", new[] { Ref(2), Ref(1), Ref(3) }.Where(x => !string.IsNullOrEmpty(x)));
            return o;
        }

        /// <summary>The athlete and the injury of the key (none: the first open one) as the chat header reads them (AthleteAndInjuryMini).</summary>
        public static Dictionary<string, object> Mini(Store s, Athlete a, string key)
        {
            var d = Detail(s, a);
            var inj = string.IsNullOrEmpty(key) ? InjuriesOf(s, a).FirstOrDefault(i => i.Bool("IsOpen")) : FindInjury(s, key);
            if (inj != null)
            {
                var io = InjuryOut(s, inj);
                var refs = (inj["InjuryReferences"] as JArray ?? new JArray()).Children<JObject>();
                string Ref(int h) => string.Join(", ", refs.Where(r => r.Int("InjuryRefHeader") == h || (ProHeader.TryGetValue(h, out var p) && r.Int("InjuryRefHeader") == p)).Select(r => r.Str("RefValue") ?? RefName(s, r.Int("InjuryRefDetailId"))));
                d["InjuryGuid"] = inj.Guid("InjuryGuid"); d["InjuryID"] = inj.Int("InjuryID"); d["DateTimeOfInjury"] = inj["InjuryDateOffset"];
                d["InjuryStatus"] = inj.Str("Status"); d["InjuryType"] = io["InjuryType"]; d["AnatomicalSite"] = io["AnatomicalSite"]; d["BodySide"] = io["BodySide"];
                d["Observation"] = Ref(5); d["Palpation"] = Ref(6);
            }
            return d;
        }

        static JObject FindInjury(Store s, string key)
        {
            lock (s.Gate)
            {
                if (int.TryParse(key ?? "", out var id)) return s.Injuries.FirstOrDefault(i => i.Int("InjuryID") == id);
                if (Guid.TryParse(key ?? "", out var g)) return s.Injuries.FirstOrDefault(i => i.Guid("InjuryGuid") == g);
            }
            return null;
        }

        /// <summary>An injury's words in a chat's header: its chief complaint.</summary>
        public static string InjuryTitle(Store s, Guid injury)
        {
            var i = FindInjury(s, injury.ToString());
            return i == null ? "" : InjuryOut(s, i).Str("ChiefComplaint") ?? "";
        }

        static JObject FindTreatment(Store s, int id)
        {
            lock (s.Gate) return s.Treatments.FirstOrDefault(t => t.Int("InjuryTreatmentId") == id);
        }

        static JObject TreatmentOut(Store s, JObject t)
        {
            var o = (JObject)t.DeepClone();
            var inj = FindInjury(s, t.Int("InjuryId").ToString());
            if (inj != null)
            {
                var io = InjuryOut(s, inj);
                if (string.IsNullOrEmpty(o.Str("SiteOfInjury"))) o["SiteOfInjury"] = io["AnatomicalSite"];
                if (string.IsNullOrEmpty(o.Str("BodySide"))) o["BodySide"] = io["BodySide"];
            }
            var refs = (t["TreatmentReferences"] as JArray ?? new JArray()).Children<JObject>().ToList();
            string Names(int header) => string.Join(", ", refs.Where(r => r.Int("InjuryRefHeader") == header || (ProHeader.TryGetValue(header, out var p) && r.Int("InjuryRefHeader") == p))
                .Select(r => r.Str("RefValue") ?? RefName(s, r.Int("InjuryRefDetailId"))).Where(v => !string.IsNullOrEmpty(v)));
            if (string.IsNullOrEmpty(o.Str("Modality"))) o["Modality"] = Names(8);
            if (string.IsNullOrEmpty(o.Str("TherapeuticExercise"))) o["TherapeuticExercise"] = Names(9);
            o["SportName"] = s.Sport(t.Int("SportId"))?.Name ?? "";
            o["CreatedByName"] = s.UserById(t.Int("ModifiedBy"))?.FullName ?? "";
            return o;
        }

        /// <summary>The users of an injury's medical-notes chat: the recorder, the team's coaches, the school's trainers and the district's health users.</summary>
        static List<int> InjuryChatUsers(Store s, Athlete a, UserRecord by)
        {
            var ids = new List<int> { by.Id };
            ids.AddRange(a.TeamIds.Select(s.Team).Where(t => t != null).SelectMany(t => t.CoachIds));
            ids.AddRange(s.Data.Users.Where(u => (u.Kind == Kinds.Trainer && u.SchoolIds.Contains(a.SchoolId)) || (u.Kind == Kinds.Health && u.DistrictId == by.DistrictId)).Select(u => u.Id));
            return ids.Distinct().ToList();
        }

        static Chat InjuryChat(Store s, JObject inj, Athlete a, UserRecord by)
        {
            var chatId = inj.Guid("ChatId");
            var chat = chatId == Guid.Empty ? null : ChatRoutes.FindChat(s, chatId);
            if (chat != null) return chat;
            chat = new Chat
            {
                Name = a.FullName + " - injury", CreatorId = by.Id, DistrictId = s.School(a.SchoolId).DistrictId, IsHealth = true,
                AthleteGuid = a.Guid, InjuryId = inj.Guid("InjuryGuid"), ParticipantIds = InjuryChatUsers(s, a, by),
            };
            lock (s.Gate) { s.Chats.Add(chat); inj["ChatId"] = chat.Id; }
            return chat;
        }

        /// <summary>Sends a note to the athlete's guardians as a message from the user (notes to guardians of injuries and treatments).</summary>
        static void NoteToGuardians(Store s, UserRecord me, Athlete a, JToken xref, string subject)
        {
            if (xref == null || !xref.Bool("NoteToGuardians")) return;
            var text = xref.Str("NoteToGuardiansMessage");
            if (string.IsNullOrWhiteSpace(text)) return;
            var to = a.GuardianIds.Select(s.UserById).Where(x => x != null).Select(u => (u, a)).ToList();
            if (to.Count == 0) return;
            var m = Messages.Create(s, me, subject, text, 0, xref.Bool("EnableTwoWayCommunication"), Messages.TypeAthleticDepartment, to);
            if (xref.Bool("IsMessageThreadClosed")) m.ThreadOpen = false;
        }

        static object File(JObject f, UserRecord me) => new
        {
            ID = f.Int("FileId"), AthleteID = f.Int("AthleteId"), LabelName = f.Str("LabelName"), FileName = f.Str("Key"), RealName = f.Str("fileName"),
            ContentType = f.Str("contentType"), IsConfidential = f.Bool("IsConfidential"), CreatedDate = f.Date("CreatedDate"), IsAllowViewConfidentialForms = me.CanViewConfidential,
        };

        static object InjuryFile(JObject f) => new
        {
            InjuryFileId = f.Int("FileId"), FileName = f.Str("fileName"), FilePath = "Athlete/GetInjuryFile?fileId=" + f.Int("FileId"),
            InjuryId = f.Int("InjuryId"), ContentType = f.Str("contentType"), CreatedDate = f.Date("CreatedDate"), FileType = f.Int("FileType"),
        };

        static List<JObject> FilesWhere(Store s, Func<JObject, bool> p)
        {
            lock (s.Gate) return s.Files.Where(p).ToList();
        }

        static IResult Bytes(JObject f) =>
            f == null ? Results.NotFound() : Results.File(Convert.FromBase64String(f.Str("data") ?? ""), f.Str("contentType") ?? "application/octet-stream", f.Str("fileName"));

        static JObject AddFile(Store s, JObject f, UserRecord by, Action<JObject> fill)
        {
            var o = new JObject
            {
                ["FileId"] = s.NextId(), ["fileName"] = f["fileName"], ["contentType"] = Api.MimeOf(f.Str("fileName")) is var m && m != "application/octet-stream" ? m : f.Str("contentType"),
                ["data"] = f["data"], ["size"] = f["size"], ["CreatedDate"] = DateTime.Now, ["CreatedBy"] = by.Id,
            };
            fill(o);
            lock (s.Gate) s.Files.Add(o);
            return o;
        }

        public static void Map(RouteGroupBuilder g)
        {
            // Injury reference data.
            g.MapGet("/Athlete/GetInjuryRefDetails", (HttpContext ctx) =>
            {
                var s = ctx.S(); var d = DistrictOf(s, ctx.Q("districtId"), ctx.Me());
                return Api.Json(RefValues(s).Select((r, n) => RefDetail(d, r.Header, r.Id, r.Value, n)).ToList());
            });
            g.MapGet("/Athlete/GetInjuryRefDetailsPro", (HttpContext ctx) =>
            {
                var s = ctx.S(); var d = DistrictOf(s, ctx.Q("districtId"), ctx.Me());
                var list = RefValues(s).Where(r => ProHeader.ContainsKey(r.Header)).Select((r, n) => RefDetail(d, ProHeader[r.Header], r.Id, r.Value, n)).ToList();
                // Where the injury occurred, the special tests, the follow-up plans, the head contacts and the team levels have no Pro header: the Pro pages read them under their own (12, 10, 14, 20, 23).
                list.AddRange(RefValues(s).Where(r => r.Header == 12 || r.Header == 10 || r.Header == 14 || r.Header == 20 || r.Header == 23).Select(r => RefDetail(d, r.Header, r.Id, r.Value, list.Count)).ToList());
                // The sub-sites (39) hang under each site.
                foreach (var site in RefValues(s).Where(r => r.Header == 1))
                {
                    int k = 1;
                    foreach (var sub in SubSites)
                        list.Add(RefDetail(d, 39, 3900000 + site.Id * 10 + k++, site.Value + " - " + sub, list.Count, site.Id));
                }
                return Api.Json(list);
            });
            g.MapGet("/Athlete/PhysicianReferrals/{district}", (HttpContext ctx) =>
                Api.Json(new[] { "Team Physician", "Orthopedic Surgeon", "Primary Care Physician", "Neurologist" }.Select((v, n) => new { ID = n + 1, Value = v, Active = true, IsSelected = false, CustomTextValue = 0 })));
            g.MapGet("/Athlete/FacilityReferrals/{district}", (HttpContext ctx) =>
            {
                var s = ctx.S(); var d = DistrictOf(s, ctx.Request.RouteValues["district"]?.ToString(), ctx.Me());
                var names = new List<string> { "Emergency Room", "Urgent Care", "Physical Therapy Clinic" };
                if (!string.IsNullOrEmpty(d?.HealthPartnerName)) names.Insert(0, d.HealthPartnerName);
                return Api.Json(names.Select((v, n) => new { ID = n + 1, Value = v, Active = true, IsSelected = false, CustomTextValue = 0 }));
            });
            g.MapGet("/Athlete/GetNoteToGuardianDetails", (HttpContext ctx) => Api.Json(NoteSettings()));
            g.MapGet("/Athlete/GetNoteToGuardianDetailsPro", (HttpContext ctx) => Api.Json(NoteSettings()));

            // Athletes.
            g.MapPost("/Athlete/GetAllAthletes/{**rest}", async Task<IResult> (HttpContext ctx) => Api.Json(Search(ctx.S(), ctx.Me(), await Api.Body(ctx))));
            g.MapPost("/Athlete/GetAllRosters/{**rest}", async Task<IResult> (HttpContext ctx) => Api.Json(Search(ctx.S(), ctx.Me(), await Api.Body(ctx))));
            g.MapGet("/Athlete/GetAthleteDetail/{id}", (HttpContext ctx, string id) =>
            {
                var s = ctx.S(); var a = s.AthleteByIdOrGuid(id);
                return a == null ? Api.Error("Athlete not found.", 404) : Api.Json(Detail(s, a));
            });
            g.MapGet("/Athlete/GetAthleteDetail", (HttpContext ctx) =>
            {
                var s = ctx.S(); var a = s.AthleteByIdOrGuid(ctx.Q("parameter1", "athleteId"));
                return a == null ? Api.Error("Athlete not found.", 404) : Api.Json(Detail(s, a));
            });
            g.MapGet("/Athlete/GetAthleteDetailByGuid", (HttpContext ctx) =>
            {
                var s = ctx.S(); var a = s.AthleteByIdOrGuid(ctx.Q("athleteGuid"));
                return a == null ? Api.Error("Athlete not found.", 404) : Api.Json(Detail(s, a));
            });
            g.MapGet("/Athlete/GetAthleteAndInjuryMini", (HttpContext ctx) =>
            {
                var s = ctx.S(); var a = s.AthleteByIdOrGuid(ctx.Q("athleteGuid")); var key = ctx.Q("injuryGuid"); var me = ctx.Me();
                // An opened injury chat's page asks by its district without the injury (NewChatHistoryPageModel
                // sends none): the injury of the user's latest injury chat about the athlete.
                if (a != null && string.IsNullOrEmpty(key) && ctx.Q("districtId") != null && me != null)
                    lock (s.Gate) key = s.Chats.Where(c => c.ParticipantIds.Contains(me.Id) && c.AthleteGuid == a.Guid && c.InjuryId.HasValue)
                        .OrderByDescending(c => c.Messages.Count > 0 ? (DateTime)c.Messages.Last()["CreatedDate"] : c.Created).FirstOrDefault()?.InjuryId.ToString();
                return a == null ? Api.Error("Athlete not found.", 404) : Api.Json(Mini(s, a, key));
            });
            g.MapGet("/Athlete/SearchAthleteByExactSIDAndYear", (HttpContext ctx) =>
            {
                var s = ctx.S(); var sid = ctx.Q("SID") ?? "";
                return Api.Json(Visible(s, ctx.Me()).Where(a => a.SID == sid).Select(a => AthleteCell(s, a)).ToList());
            });
            g.MapGet("/Athlete/GetAthleteNotificationStatus/{id}", (HttpContext ctx, string id) =>
            {
                var s = ctx.S(); var a = s.AthleteByIdOrGuid(id);
                if (a == null) return Api.Json("no_notification");
                var guardians = a.GuardianIds.Select(s.UserById).Where(x => x != null).ToList();
                return Api.Json(guardians.Count == 0 ? "no_notification" : guardians.Any(x => !string.IsNullOrEmpty(x.DeviceToken)) ? "mobile" : "email");
            });
            g.MapPost("/Athlete/GetStudentsForComposeMessage/{**rest}", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
                HashSet<int> Set(string n) => (b.Str(n) ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries).Select(x => int.TryParse(x.Trim(), out var i) ? i : 0).Where(i => i > 0).ToHashSet();
                var schools = Set("schoolIDs"); var sports = Set("sportIDs"); var levels = Set("levelIDs"); var teams = Set("teamIDs");
                var list = Visible(s, me).Where(a => (schools.Count == 0 || schools.Contains(a.SchoolId)) && a.TeamIds.Select(s.Team).Any(t => t != null
                        && (sports.Count == 0 || sports.Contains(t.SportId)) && (levels.Count == 0 || levels.Contains(t.LevelId)) && (teams.Count == 0 || teams.Contains(t.Id))))
                    .OrderBy(a => a.LastName).Select(a =>
                    {
                        var gs = a.GuardianIds.Select(s.UserById).Where(x => x != null).ToList();
                        var sc = s.School(a.SchoolId); var d = s.District(sc.DistrictId);
                        return new
                        {
                            ID = a.Guid, GUID = a.Guid, MaintItem_ID = a.MainItemId, Name = a.FullName, SchoolName = sc.Name, Eligible = a.Eligible, DefaultDateFormat = d.UsingMonthNameDateFormat,
                            DistrictID = d.Id, IsFormsEligible = a.Eligible, IsInjuredUnableToParticipate = OutOfPlay(s, a), DistrictModeType = d.ModeType, StudentEmail = "",
                            Guardian_1_Email = gs.FirstOrDefault()?.Email ?? "", Guardian_2_Email = gs.Skip(1).FirstOrDefault()?.Email ?? "", Grade = a.Grade,
                        };
                    }).ToList();
                return Api.Json(list);
            });
            g.MapGet("/Athlete/GetAthleteEligibility", (HttpContext ctx) =>
            {
                var s = ctx.S(); var a = s.AthleteByIdOrGuid(ctx.Q("athleteId"));
                if (a == null) return Api.Error("Athlete not found.", 404);
                int season = ctx.QInt("seasonId");
                var sports = a.TeamIds.Select(s.Team).Where(t => t != null && (season <= 0 || t.SeasonId == season)).Select(t => s.Sport(t.SportId).Name).Distinct();
                bool ok = a.Eligible && !OutOfPlay(s, a);
                return Api.Json(new LorvaRel.Objects.AthleteEligibility { GeneralEligible = a.Eligible, SportLevelEligibility = sports.Select(n => new LorvaRel.Objects.AthleteSport { AthleteId = a.Id, SeasonId = season, SportName = n, Eligible = ok }).ToList() });
            });

            // Forms.
            // The forms of the district for a user of it, in the app's mode (0 athletics, 1 fine arts: a form's ModeType 2; one without is of both).
            g.MapGet("/Athlete/GetAthletesFormsByCriteria", (HttpContext ctx) =>
            {
                var s = ctx.S(); var d = DistrictOf(s, ctx.Q("districtGuid") ?? ctx.Q("districtId"), ctx.Me());
                var user = s.UserByIdOrGuid(ctx.Q("UserId")) ?? ctx.Me(); bool fineArts = ctx.QInt("ModeType") == 1;
                var forms = user.DistrictId != d.Id ? new List<JObject>() : s.FormsOf(d.Id).Where(f => f["ModeType"] == null || (f.Int("ModeType") == 2) == fineArts).ToList();
                return Api.Json(forms.Select(f => new { ID = f.Int("Id"), FormName = f.Str("Name") }).ToList());
            });
            g.MapGet("/Athlete/GetAthleteFormMobile/{user}/{athlete}/{**mode}", (HttpContext ctx, string athlete) =>
            {
                var s = ctx.S(); var a = s.AthleteByIdOrGuid(athlete);
                if (a == null) return Api.Error("Athlete not found.", 404);
                int year = SchoolYear(DateTime.Today);
                var season = s.Data.Seasons.OrderByDescending(x => x.Year).FirstOrDefault();
                int district = s.School(a.SchoolId)?.DistrictId ?? 0;
                lock (s.Gate)
                    return Api.Json(s.FormsOf(district).Select(f =>
                    {
                        var saved = (a.Activities.FirstOrDefault(x => x.Str("Kind") == "form" && x.Int("FormId") == f.Int("Id")));
                        bool active = saved != null ? saved.Bool("Active") : f.Bool("Required");
                        return new
                        {
                            ID = f.Int("Id"), FAID = saved?.Int("FAID") ?? 0, SeasonId = season?.Id ?? 0, SchoolYear = year, StartDate = saved?.Date("StartDate"), EndDate = saved?.Date("EndDate"),
                            Ineligible = f.Bool("Required"), HasDateStart = saved?.Date("StartDate") != null, HasDateEnd = saved?.Date("EndDate") != null, isShowPopup = false,
                            FormValueStringDisplay = active ? "green_check.png" : "x_check.png", FormName = f.Str("Name"), Active = active, IsEditable = !f.Bool("Required"), IsCheckboxVisible = !f.Bool("Required"),
                            Required = f.Bool("Required"), Link = f.Str("Link"), FromDateTimeForDatePicker = saved?.Date("StartDate"), ToDateTimeForDatePicker = saved?.Date("EndDate"),
                        };
                    }).ToList());
            });
            g.MapPost("/Athlete/OnlineFormSave", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var b = await Api.Body(ctx);
                int n = 0;
                lock (s.Gate)
                    foreach (var f in (b as JArray ?? new JArray { b }).Children<JObject>())
                    {
                        var a = s.AthleteByIdOrGuid(f.Str("studentID")); int form = f.Int("formId");
                        if (a == null || form <= 0) continue;
                        a.Activities.RemoveAll(x => x.Str("Kind") == "form" && x.Int("FormId") == form);
                        a.Activities.Add(new JObject { ["Kind"] = "form", ["FormId"] = form, ["Active"] = f.Bool("isActive"), ["StartDate"] = f["fromDate"], ["EndDate"] = f["toDate"], ["FAID"] = f.Int("faId"), ["SeasonId"] = f.Int("seasonId") });
                        n++;
                    }
                return Api.Json(n > 0);
            });
            g.MapGet("/Athlete/GetFormScheduleDateRange/{district}", (HttpContext ctx) =>
            {
                int y = SchoolYear(DateTime.Today);
                return Api.Json(new { SchoolYear = y, StartDate = new DateTime(y, 8, 1), EndDate = new DateTime(y + 1, 7, 31) });
            });

            // Athlete files and regular notes.
            g.MapPost("/Athlete/UploadAthleteFile", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var a = s.AthleteByIdOrGuid(ctx.Q("athleteId"));
                if (a == null) return Api.Error("Athlete not found.", 404);
                var (files, fields) = await Api.Files(ctx);
                if (files.Count == 0) return Api.Error("No file was sent.");
                foreach (var f in files)
                    AddFile(s, f, me, o => { o["Kind"] = "athlete"; o["AthleteId"] = a.Id; o["LabelName"] = Path.GetFileNameWithoutExtension(f.Str("fileName")); o["Key"] = a.MainItemId + "\\" + o.Int("FileId") + Path.GetExtension(f.Str("fileName")); });
                return Api.Json(true);
            });
            g.MapPost("/Athlete/UploadNote", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var a = s.AthleteByIdOrGuid(ctx.Q("athleteId")) ?? s.AthleteByIdOrGuid(ctx.Q("mainItemId"));
                if (a == null) return Api.Error("Athlete not found.", 404);
                var (files, _) = await Api.Files(ctx);
                if (files.Count == 0) return Api.Error("No file was sent.");
                foreach (var f in files)
                    AddFile(s, f, me, o =>
                    {
                        o["Kind"] = "note"; o["AthleteId"] = a.Id; o["LabelName"] = ctx.Q("NoteName") ?? f.Str("fileName"); o["IsConfidential"] = ctx.QBool("IsConfidential");
                        o["FormId"] = ctx.QInt("FormId"); o["Year"] = ctx.QInt("OnlineFormYear"); o["Key"] = a.MainItemId + "\\" + o.Int("FileId") + Path.GetExtension(f.Str("fileName"));
                    });
                return Api.Json(true);
            });
            g.MapGet("/Athlete/AthleteFileList", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var a = s.AthleteByIdOrGuid(ctx.Q("mainItemId"));
                if (a == null) return Api.Json(new object[0]);
                // The athlete's files: those sent to the athlete and the notes and forms uploaded on the files tab. A confidential
                // one is listed to all; whether the user may open or delete it is his permission (IsAllowViewConfidentialForms).
                return Api.Json(FilesWhere(s, f => (f.Str("Kind") == "athlete" || f.Str("Kind") == "note") && f.Int("AthleteId") == a.Id).Select(f => File(f, me)).ToList());
            });
            g.MapGet("/Athlete/GetRegularNotesList", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var a = s.AthleteByIdOrGuid(ctx.Q("parameter1"));
                if (a == null) return Api.Json(new object[0]);
                return Api.Json(FilesWhere(s, f => f.Str("Kind") == "note" && f.Int("AthleteId") == a.Id && (!f.Bool("IsConfidential") || me.CanViewConfidential))
                    .Select(f => new { FileName = f.Str("Key"), RealName = f.Str("fileName"), DisplayFileName = f.Str("LabelName"), Confidential = f.Bool("IsConfidential"), CreatedDate = f.Date("CreatedDate") }).ToList());
            });
            g.MapGet("/Athlete/GetRegularNoteByFileName/{t1}/{t2}/{ext}", (HttpContext ctx, string t1, string t2, string ext) =>
            {
                var s = ctx.S(); var key = t1 + "\\" + t2 + "." + ext.TrimStart('.');
                return Bytes(FilesWhere(s, f => f.Str("Key") == key).FirstOrDefault());
            });
            g.MapGet("/Athlete/GetAthleteFile", (HttpContext ctx) =>
            {
                var s = ctx.S(); var key = ctx.Q("filePath");
                return Bytes(FilesWhere(s, f => f.Str("Key") == key).FirstOrDefault());
            });
            g.MapGet("/Athlete/DeleteAthleteFile", (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); int id = ctx.QInt("athleteFileId"); int n;
                lock (s.Gate) n = s.Files.RemoveAll(f => f.Int("FileId") == id && (f.Str("Kind") == "athlete" || f.Str("Kind") == "note") && (!f.Bool("IsConfidential") || me.CanViewConfidential));
                return Api.Json(n > 0);
            });

            // Injuries.
            g.MapPost("/Athlete/SaveInjuryInformation", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx) as JObject;
                if (b == null) return Api.Error("The injury is missing.");
                var a = s.Athlete(b.Int("AthleteID")) ?? s.Data.Athletes.FirstOrDefault(x => x.MainItemId == b.Int("MainItemId"));
                if (a == null) return Api.Error("Athlete not found.", 404);
                var refs = b["InjuryReferences"] as JArray ?? new JArray();
                bool hasSite = refs.Children<JObject>().Any(r => r.Int("InjuryRefHeader") == 1 || r.Int("InjuryRefHeader") == 36);
                var existing = b.Int("InjuryID") > 0 ? FindInjury(s, b.Int("InjuryID").ToString()) : null;
                if (existing == null && !hasSite) return Api.Error("Please select the anatomical site of the injury.");
                JObject inj;
                lock (s.Gate)
                {
                    if (existing == null)
                    {
                        inj = (JObject)b.DeepClone();
                        inj["InjuryID"] = s.NextId(); inj["InjuryGuid"] = Guid.NewGuid(); inj["IsOpen"] = true;
                        inj["IsPro"] = me.SoftwareVersionPro;
                        s.Injuries.Add(inj);
                    }
                    else
                    {
                        inj = existing;
                        foreach (var p in b.Properties().Where(p => p.Name != "InjuryID" && p.Name != "InjuryGuid" && p.Name != "ChatId")) inj[p.Name] = p.Value.DeepClone();
                    }
                    inj["AthleteID"] = a.Id; inj["MainItemId"] = a.MainItemId; inj["FirstName"] = a.FirstName; inj["SchoolID"] = a.SchoolId;
                    inj["districtId"] = s.District(s.School(a.SchoolId).DistrictId).Guid;
                    if (inj.Int("SportID") > 0) inj["SportName"] = s.Sport(inj.Int("SportID"))?.Name;
                    if (inj.Date("InjuryDateOffset") == null) inj["InjuryDateOffset"] = DateTimeOffset.Now;
                    foreach (var r in (inj["InjuryReferences"] as JArray ?? new JArray()).Children<JObject>())
                    {
                        r["InjuryId"] = inj.Int("InjuryID");
                        if (string.IsNullOrEmpty(r.Str("RefValue"))) r["RefValue"] = r.Str("TextValue") ?? RefName(s, r.Int("InjuryRefDetailId"));
                    }
                    var status = inj.Str("Status") ?? "";
                    inj["StatusId"] = s.Data.InjuryStatuses.FirstOrDefault(x => x.Name.Equals(status, StringComparison.OrdinalIgnoreCase))?.Id ?? (inj.Bool("EligibleToParticipate") ? 3 : 2);
                    if (string.IsNullOrEmpty(status)) inj["Status"] = s.Data.InjuryStatuses.First(x => x.Id == inj.Int("StatusId")).Name;
                }
                InjuryChat(s, inj, a, me);
                if (existing == null) NoteToGuardians(s, me, a, b["twoWayMessengerXref"], "Injury update: " + a.FullName);
                return Api.Json(InjuryOut(s, inj));
            });
            g.MapGet("/Athlete/GetInjuryInformation", (HttpContext ctx) =>
            {
                var s = ctx.S(); var inj = FindInjury(s, ctx.Q("injuryId"));
                if (inj == null) return Api.Error("Injury not found.", 404);
                // An injury always has its medical-notes chat (the seeded ones get it when first opened).
                var a = s.Athlete(inj.Int("AthleteID"));
                if (a != null) InjuryChat(s, inj, a, ctx.Me());
                return Api.Json(InjuryOut(s, inj));
            });
            g.MapGet("/Athlete/GetInjuryListSummary", (HttpContext ctx) =>
            {
                var s = ctx.S(); var a = s.AthleteByIdOrGuid(ctx.Q("mainItemId"));
                if (a == null) return Api.Json(new object[0]);
                // The summary's Status is the injury's state as the tabs read it ("Open", "Close"), its DescriptiveStatus as the chats read it.
                return Api.Json(InjuriesOf(s, a).Select(i =>
                {
                    var o = InjuryOut(s, i);
                    o["Status"] = i.Bool("IsOpen") ? "Open" : "Close";
                    o["DescriptiveStatus"] = i.Bool("IsOpen") ? "Injury Open" : "Injury Closed";
                    // An injury is edited in the software version (Pro or basic) it was recorded in.
                    o["IsAllowedToEdit"] = i.Bool("IsPro") == ctx.Me().SoftwareVersionPro;
                    // The list's title (InjuryInfoMobile.ChiefComplaint) reads the site and side under their Pro headers: a basic injury's are answered there too.
                    if (o["InjuryReferences"] is JArray refs && !refs.Children<JObject>().Any(r => r.Int("InjuryRefHeader") == 36))
                        foreach (var r in refs.Children<JObject>().Where(r => r.Int("InjuryRefHeader") == 1 || r.Int("InjuryRefHeader") == 2).ToList())
                        {
                            var c = (JObject)r.DeepClone(); c["InjuryRefHeader"] = ProHeader[r.Int("InjuryRefHeader")]; refs.Add(c);
                        }
                    return o;
                }).ToList());
            });
            g.MapPost("/Athlete/CloseInjury/{id}", (HttpContext ctx, string id) =>
            {
                var s = ctx.S(); var inj = FindInjury(s, id);
                if (inj == null) return Api.Error("Injury not found.", 404);
                lock (s.Gate)
                {
                    inj["IsOpen"] = false; inj["Status"] = "Closed"; inj["DescriptiveStatus"] = "Closed"; inj["StatusId"] = 4; inj["EligibleToParticipate"] = true;
                    inj["ClosedDate"] = DateTime.Now;
                }
                var chat = ChatRoutes.FindChat(s, inj.Guid("ChatId"));
                if (chat != null) lock (s.Gate) chat.IsOpen = false;
                return Api.Json(true);
            });
            g.MapGet("/Athlete/GetInjuryNotes", (HttpContext ctx) =>
            {
                var s = ctx.S(); int id = FindInjury(s, ctx.Q("parameter1"))?.Int("InjuryID") ?? 0;
                lock (s.Gate)
                    return Api.Json(s.Notes.Where(n => n.Int("InjuryId") == id).OrderBy(n => n.Date("NoteDate"))
                        .Select(n => new { InjuryId = id, UserId = n.Int("UserId"), Note = n.Str("Note"), NoteDate = n.Date("NoteDate"), UserName = s.UserById(n.Int("UserId"))?.FullName }).ToList());
            });
            g.MapPost("/Athlete/UpdateInjuryNotes", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
                var list = (b.Get("InjuryNotesRequest") ?? b.Get("notes")) as JArray ?? (b as JArray) ?? new JArray();
                int n = 0;
                lock (s.Gate)
                    foreach (var note in list.Children<JObject>())
                    {
                        int injury = note.Int("InjuryId");
                        if (!s.Injuries.Any(i => i.Int("InjuryID") == injury)) continue;
                        int user = note.Int("UserId") > 0 ? note.Int("UserId") : me.Id;
                        s.Notes.RemoveAll(x => x.Int("InjuryId") == injury && x.Int("UserId") == user);
                        if (!string.IsNullOrWhiteSpace(note.Str("Note")))
                            s.Notes.Add(new JObject { ["InjuryId"] = injury, ["UserId"] = user, ["Note"] = note.Str("Note").Trim(), ["NoteDate"] = DateTime.Now });
                        n++;
                    }
                return n > 0 ? Api.Json(true) : Api.Error("Injury not found.", 404);
            });

            // Injury files.
            g.MapPost("/Athlete/UploadInjuryFile/{id}/{**rest}", async (HttpContext ctx, string id, IHubContext<MessageHub> hub) => await UploadInjuryFile(ctx, id, hub));
            g.MapGet("/Athlete/GetInjuryFileList", (HttpContext ctx) =>
            {
                var s = ctx.S(); int id = FindInjury(s, ctx.Q("injuryId"))?.Int("InjuryID") ?? -1;
                return Api.Json(FilesWhere(s, f => f.Int("InjuryId") == id).Select(InjuryFile).ToList());
            });
            g.MapGet("/Athlete/GetInjuryFileListByAthleteID", (HttpContext ctx) =>
            {
                var s = ctx.S(); var a = s.AthleteByIdOrGuid(ctx.Q("athleteId"));
                if (a == null) return Api.Json(new object[0]);
                var ids = InjuriesOf(s, a).Select(i => i.Int("InjuryID")).ToHashSet();
                return Api.Json(FilesWhere(s, f => ids.Contains(f.Int("InjuryId"))).Select(InjuryFile).ToList());
            });
            g.MapGet("/Athlete/GetInjuryFile", (HttpContext ctx) =>
            {
                var s = ctx.S(); int id = ctx.QInt("fileId");
                return Bytes(FilesWhere(s, f => f.Int("FileId") == id && f.Int("InjuryId") > 0).FirstOrDefault());
            });

            // Treatments.
            g.MapPost("/Athlete/SaveInjuryTreatment", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx) as JObject;
                if (b == null) return Api.Error("The treatment is missing.");
                var inj = b.Int("InjuryId") > 0 ? FindInjury(s, b.Int("InjuryId").ToString()) : null;
                var a = s.Athlete(b.Int("AthleteId")) ?? (inj != null ? s.Athlete(inj.Int("AthleteID")) : null);
                if (a == null) return Api.Error("Athlete not found.", 404);
                if (inj != null && !inj.Bool("IsOpen")) return Api.Error("This injury is closed.");
                var existing = b.Int("InjuryTreatmentId") > 0 ? FindTreatment(s, b.Int("InjuryTreatmentId")) : null;
                JObject t;
                lock (s.Gate)
                {
                    if (existing == null)
                    {
                        t = (JObject)b.DeepClone();
                        t["InjuryTreatmentId"] = s.NextId(); t["InjuryTreatmentGuid"] = Guid.NewGuid();
                        s.Treatments.Add(t);
                    }
                    else
                    {
                        t = existing;
                        foreach (var p in b.Properties().Where(p => p.Name != "InjuryTreatmentId" && p.Name != "InjuryTreatmentGuid")) t[p.Name] = p.Value.DeepClone();
                    }
                    t["AthleteId"] = a.Id; t["ModifiedBy"] = me.Id;
                    if (t.Date("TreatmentDate") == null) t["TreatmentDate"] = DateTimeOffset.Now;
                    foreach (var r in (t["TreatmentReferences"] as JArray ?? new JArray()).Children<JObject>())
                    {
                        r["InjuryTreatmentId"] = t.Int("InjuryTreatmentId");
                        if (string.IsNullOrEmpty(r.Str("RefValue"))) r["RefValue"] = RefName(s, r.Int("InjuryRefDetailId"));
                    }
                }
                if (existing == null) NoteToGuardians(s, me, a, b["twoWayMessengerXref"], "Treatment note: " + a.FullName);
                return Api.Json(TreatmentOut(s, t));
            });
            g.MapGet("/Athlete/GetInjuryTreatmentInformation", (HttpContext ctx) => TreatmentsOfInjury(ctx));
            g.MapGet("/Athlete/GetInjuryTreatmentInformationForPro", (HttpContext ctx) => TreatmentsOfInjury(ctx));
            g.MapGet("/Athlete/InjuryTreatmentInformationById/{id:int}/{**rest}", (HttpContext ctx, int id) =>
            {
                var s = ctx.S(); var t = FindTreatment(s, id);
                return t == null ? Api.Error("Treatment not found.", 404) : Api.Json(TreatmentOut(s, t));
            });
            g.MapPost("/Athlete/DeleteInjuryTreatment/{id:int}", (HttpContext ctx, int id) =>
            {
                var s = ctx.S(); int n;
                lock (s.Gate) n = s.Treatments.RemoveAll(t => t.Int("InjuryTreatmentId") == id);
                return n > 0 ? Api.Json(true) : Api.Error("Treatment not found.", 404);
            });
            g.MapGet("/Athlete/GetAllAthleteTreatments", (HttpContext ctx) =>
            {
                var s = ctx.S(); var a = s.AthleteByIdOrGuid(ctx.Q("athleteId"));
                if (a == null) return Api.Json(new object[0]);
                int start = ctx.QInt("startYear");
                List<JObject> list;
                lock (s.Gate) list = s.Treatments.Where(t => t.Int("AthleteId") == a.Id && (start <= 0 || SchoolYear(t.Date("TreatmentDate") ?? DateTime.Today) >= start)).ToList();
                return Api.Json(list.OrderByDescending(t => t.Date("TreatmentDate")).Select(t => TreatmentOut(s, t)).ToList());
            });

            // Public treatment mode: the athlete by SID, or by last name and birth date; his sports; the treatment.
            g.MapGet("/Athlete/GetSimpleAthleteInfoBySID", (HttpContext ctx) =>
            {
                var s = ctx.S(); var d = DistrictOf(s, ctx.Q("districtGuid"), ctx.Me()); var sid = ctx.Q("SID") ?? "";
                if (sid.Length == 0) return Api.Json(new { ID = 0, Message = "Please enter the student ID." });
                var a = s.Data.Athletes.FirstOrDefault(x => x.SID == sid && s.School(x.SchoolId)?.DistrictId == d.Id);
                return Api.Json(a == null ? (object)new { ID = 0, Message = "No athlete was found with student ID " + sid + "." } : Simple(a));
            });
            g.MapGet("/Athlete/GetSimpleAthleteInfoByName", (HttpContext ctx) =>
            {
                var s = ctx.S(); var d = DistrictOf(s, ctx.Q("districtGuid"), ctx.Me()); var name = ctx.Q("Name") ?? "";
                DateTime? dob = DateTime.TryParseExact(ctx.Q("DOB") ?? "", "yyyyMMdd", null, System.Globalization.DateTimeStyles.None, out var x) ? x : DateTime.TryParse(ctx.Q("DOB"), out var y) ? y : null;
                var a = s.Data.Athletes.FirstOrDefault(v => s.School(v.SchoolId)?.DistrictId == d.Id && (v.LastName.Equals(name, StringComparison.OrdinalIgnoreCase) || v.FullName.Equals(name, StringComparison.OrdinalIgnoreCase)) && dob != null && v.DOB.Date == dob.Value.Date);
                return Api.Json(a == null ? (object)new { ID = 0, Message = "No athlete was found with that name and date of birth." } : Simple(a));
            });
            g.MapGet("/Athlete/GetSportsForPublicTreatment", (HttpContext ctx) =>
            {
                var s = ctx.S(); int school = ctx.QInt("schoolId"); var gender = (ctx.Q("gender") ?? "").ToUpperInvariant(); int mode = ctx.QInt("ModeType");
                bool Fits(Sport sp) => sp.Gender == "Coed" || gender.Length == 0 || (gender.StartsWith("M") || gender.StartsWith("B") ? sp.Gender == "Boys" : sp.Gender == "Girls");
                var sports = s.Data.Teams.Where(t => t.SchoolId == school).Select(t => s.Sport(t.SportId)).Distinct().Where(Fits).Where(sp => mode != 2 || sp.ModeType == 2).OrderBy(sp => sp.Name);
                return Api.Json(sports.Select(sp => new LorvaRel.Objects.IDValuePair { ID = sp.Id, Value = sp.Name, Active = true }).ToList());
            });
            g.MapPost("/Athlete/CreateNewTreatmentForPublicTreatment", async (HttpContext ctx) =>
            {
                var s = ctx.S(); var me = ctx.Me(); var b = await Api.Body(ctx);
                var a = s.Athlete(b.Int("AthleteID"));
                if (a == null) return Api.Json("Athlete not found.");
                if (b.Int("SportId") <= 0) return Api.Json("Please select a sport.");
                var refs = new JArray();
                if (b.Int("AnatomicalSiteId") > 0) refs.Add(new JObject { ["InjuryRefDetailId"] = b.Int("AnatomicalSiteId"), ["InjuryRefHeader"] = b.Int("ModeType") == 3 ? 36 : 1, ["RefValue"] = RefName(s, b.Int("AnatomicalSiteId")) });
                if (b.Int("SubBodyPartId") > 0) refs.Add(new JObject { ["InjuryRefDetailId"] = b.Int("SubBodyPartId"), ["InjuryRefHeader"] = b.Int("ModeType") == 3 ? 33 : 2, ["RefValue"] = RefName(s, b.Int("SubBodyPartId")) });
                var t = new JObject
                {
                    ["InjuryTreatmentId"] = s.NextId(), ["InjuryTreatmentGuid"] = Guid.NewGuid(), ["InjuryId"] = 0, ["AthleteId"] = a.Id, ["SportId"] = b.Int("SportId"),
                    ["TreatmentDate"] = b.Date("TreatmentDate") ?? DateTime.Now, ["SiteOfInjury"] = RefName(s, b.Int("AnatomicalSiteId")) ?? "", ["BodySide"] = RefName(s, b.Int("SubBodyPartId")) ?? "",
                    ["AnatomicalSubLevel"] = b.Str("AnatomicalSubLevel") ?? "", ["CurrentAssessment"] = b.Str("CurrentAssessment") ?? "", ["IsPublicTreatment"] = true,
                    ["TreatmentReferences"] = refs, ["Notes"] = new JArray(), ["ModifiedBy"] = me.Id,
                };
                lock (s.Gate) s.Treatments.Add(t);
                return Api.Json("success");
            });

            // Main: the school year and the district's seasons.
            g.MapPost("/Main/GetCurrentSchoolYearByModeType", async (HttpContext ctx) =>
            {
                var b = await Api.Body(ctx);
                var day = b.Date("CurrentDate") ?? DateTime.Today;
                int y = SchoolYear(day);
                return Api.Json(new { CurrentSchoolYear = y, CurrentSchoolYearText = $"{y}-{y + 1}" });
            });
            g.MapGet("/Main/GetDistrictSeasons", (HttpContext ctx) =>
            {
                var s = ctx.S();
                return Api.Json(s.Data.Seasons.OrderBy(x => x.Start).Select(x => new
                {
                    SeasonId = x.Id, SeasonName = x.Name + " " + x.YearText, InRange = DateTime.Today >= x.Start && DateTime.Today <= x.End,
                    StartDate = x.Start, EndDate = x.End, Year = x.Year, YearText = x.YearText,
                }).ToList());
            });
        }

        static object Simple(Athlete a) => new LorvaRel.Objects.SimpleAthleteInfo { ID = a.Id, FullName = a.FullName, SchoolID = a.SchoolId, Gender = a.Gender, Grade = a.Grade.ToString() };

        static object NoteSettings() => new
        {
            IsTwoWayMessageEnable = true, IsShowTwoWayControl = true, CloseThread = false,
            PushNotificationInfos = new[] { new { EnableTwoWayCommunication = true } },
        };

        static IResult TreatmentsOfInjury(HttpContext ctx)
        {
            var s = ctx.S(); int id = FindInjury(s, ctx.Q("injuryId"))?.Int("InjuryID") ?? -1;
            List<JObject> list;
            lock (s.Gate) list = s.Treatments.Where(t => t.Int("InjuryId") == id).ToList();
            return Api.Json(list.OrderByDescending(t => t.Date("TreatmentDate")).Select(t => TreatmentOut(s, t)).ToList());
        }

        /// <summary>Athlete search (AthleteSearchInfo: NameOrSID, SchoolID, TeamID, SportID) among the user's schools.</summary>
        static List<Dictionary<string, object>> Search(Store s, UserRecord me, JToken b)
        {
            var text = (b.Str("NameOrSID") ?? "").Trim();
            int school = b.Int("SchoolID"), team = b.Int("TeamID"), sport = b.Int("SportID");
            return Visible(s, me).Where(a => (school <= 0 || a.SchoolId == school) && (team <= 0 || a.TeamIds.Contains(team))
                    && (sport <= 0 || a.TeamIds.Any(t => s.Team(t)?.SportId == sport))
                    && (!b.Bool("IsFlagged") || !string.IsNullOrEmpty(AthleteCell(s, a)["WarningNotes"] as string))
                    && (text.Length == 0 || a.SID == text || a.FullName.Contains(text, StringComparison.OrdinalIgnoreCase) || (a.LastName + ", " + a.FirstName).Contains(text, StringComparison.OrdinalIgnoreCase)))
                .OrderBy(a => a.LastName).ThenBy(a => a.FirstName).Select(a => AthleteCell(s, a)).ToList();
        }

        static async Task<IResult> UploadInjuryFile(HttpContext ctx, string id, IHubContext<MessageHub> hub)
        {
            var s = ctx.S(); var me = ctx.Me(); var inj = FindInjury(s, id);
            if (inj == null) return Api.Error("Injury not found.", 404);
            var (files, _) = await Api.Files(ctx);
            if (files.Count == 0) return Api.Error("No file was sent.");
            var segs = (ctx.Request.RouteValues["rest"]?.ToString() ?? "").Split('/', StringSplitOptions.RemoveEmptyEntries);
            int type = segs.Length > 0 && int.TryParse(segs[0], out var ty) ? ty : 0;
            var a = s.Athlete(inj.Int("AthleteID"));
            var chat = a == null ? null : InjuryChat(s, inj, a, me);
            var results = new List<object>();
            foreach (var f in files)
            {
                var o = AddFile(s, f, me, x => { x["Kind"] = "injury"; x["InjuryId"] = inj.Int("InjuryID"); x["AthleteId"] = inj.Int("AthleteID"); x["FileType"] = type; x["ChatFileId"] = Guid.NewGuid(); });
                var payloads = new List<object>();
                if (chat != null)
                {
                    var msg = new JObject
                    {
                        ["ChatMessageId"] = Guid.NewGuid(), ["ChatId"] = chat.Id, ["MessageText"] = "Uploaded " + o.Str("fileName"), ["CreatedByRecipientId"] = me.Guid,
                        ["MessageCreatedByName"] = me.FullName, ["CreatedDate"] = DateTime.Now, ["MessageType"] = 0, ["DistrictGuid"] = s.District(chat.DistrictId)?.Guid,
                        // The chat reads a file as ChatFile: its id a Guid, fetched from Chat/File/{id}.
                        ["Files"] = new JArray { new JObject { ["FileId"] = o["ChatFileId"], ["FileName"] = o.Str("fileName"), ["FilePath"] = "Chat/File/" + o.Str("ChatFileId"), ["ThumbnailFilePath"] = "Chat/File/" + o.Str("ChatFileId"), ["MimeType"] = o.Str("contentType") } },
                    };
                    lock (s.Gate) { chat.Messages.Add(msg); chat.ReadCount[me.Id] = chat.Messages.Count; }
                    payloads.Add(new { MessageId = msg.Guid("ChatMessageId"), ChatId = chat.Id, SenderId = me.Guid, DistrictGuid = s.District(chat.DistrictId)?.Guid ?? Guid.Empty });
                }
                results.Add(new { Payloads = payloads, InjuryFileId = o.Int("FileId"), FileName = o.Str("fileName") });
            }
            return Api.Json(results);
        }
    }
}
