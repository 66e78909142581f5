// The backend stand-in: the answers' shapes, built from the state with the property names that the
// app's classes read (LorvaRel.Objects and the app's own models). Absent values are left out, so a
// reader keeps its defaults.
namespace Server
{
    public static class Shapes
    {
        public static object Pair(int id, string value) => new { ID = id, Value = value };
        public static object Check(int id, string value, bool selected = false) => new { ID = id, Value = value, IsSelected = selected };

        public static Dictionary<string, object> Event(Store s, Game g, UserRecord viewer = null)
        {
            var t = s.Team(g.TeamId); var school = s.School(t.SchoolId); var sport = s.Sport(t.SportId); var level = s.Level(t.LevelId);
            var v = s.Venue(g.VenueId); var district = s.District(school.DistrictId);
            // The title ends in " (level sport)": the app cuts it there in fine arts mode.
            string title = (g.LocationType == 2 ? $"{school.Name} @ {g.Opponent}" : $"{g.Opponent} @ {school.Name}") + $" ({level.Name} {sport.Name})";
            var d = new Dictionary<string, object>
            {
                ["ID"] = g.Id, ["GameID"] = g.Id, ["GameId"] = g.Id, ["EventID"] = g.Id, ["GameGuid"] = g.Guid, ["Guid"] = g.Guid,
                ["TeamID"] = t.Id, ["TeamGuid"] = t.Guid, ["TeamName"] = s.TeamTitle(t), ["SchoolID"] = school.Id, ["SchoolName"] = school.Name,
                ["SportID"] = sport.Id, ["SportName"] = sport.Name, ["LevelID"] = level.Id, ["LevelName"] = level.Name, ["LevelShortName"] = level.ShortName,
                ["Gender"] = t.Gender, ["DistrictID"] = district.Id, ["DistrictGuid"] = district.Guid, ["ModeType"] = (int)ModeOf(sport),
                ["ScheduleID"] = g.Id.ToString(), ["AdminID"] = district.AthleticDirectorId, ["CreatorID"] = t.CoachIds.FirstOrDefault(),
                ["StartDate"] = g.Start, ["EndDate"] = g.End, ["Date"] = g.Start, ["StartTime"] = g.Start.ToString("HH:mm"), ["EndTime"] = g.End.ToString("HH:mm"),
                ["StartTBD"] = false, ["EndTBD"] = false,
                ["FacilityName"] = v?.Name ?? "", ["Facility"] = v?.Name ?? "", ["VenueName"] = v?.Name ?? "", ["VenueID"] = g.VenueId,
                ["HomeVenueID"] = g.LocationType == 1 ? g.VenueId : 0, ["AwayVenueID"] = g.LocationType == 2 ? g.VenueId : 0,
                ["Address"] = v?.Address ?? "", ["City"] = v?.City ?? "", ["State"] = v?.State ?? "", ["Zip"] = v?.Zip ?? "",
                ["FullAddress"] = v == null ? "" : $"{v.Address}, {v.City} {v.State} {v.Zip}",
                ["GameTitle"] = title, ["Title"] = title, ["OppTeamName"] = g.Opponent, ["Opponent"] = g.Opponent, ["OpponentName"] = g.Opponent,
                // "H" or "A", as the app's LocationType constants and its readers compare.
                ["Location"] = g.LocationType == 2 ? "A" : "H", ["LocationID"] = g.LocationType,
                // The game type as the app's IDValuePair (the entries of Schedule/GetAllGameTypes).
                ["GameType"] = new LorvaRel.Objects.IDValuePair { ID = g.GameTypeId, Value = s.Data.GameTypes.FirstOrDefault(x => x.Id == g.GameTypeId)?.Name ?? "", Active = true }, ["GameTypeID"] = g.GameTypeId,
                ["SpecialNotes"] = g.SpecialNotes ?? "", ["GameNotes"] = g.Notes ?? "", ["Notes"] = g.Notes ?? "",
                // The coach's event editor shows Details and saves it back as SpecialNotes.
                ["Details"] = g.SpecialNotes ?? "",
                ["GameSummary"] = g.Summary ?? "", ["Summary"] = g.Summary ?? "", ["Televised"] = g.Televised,
                // Unset bus and dismissal times are null: the app parses any time it is given.
                ["Bus_Arrival_Time"] = NullIfEmpty(g.BusArrival), ["Bus_Departure_Time"] = NullIfEmpty(g.BusDeparture), ["Student_Dismissal_Time"] = NullIfEmpty(g.Dismissal),
                ["Group"] = new[] { Team(s, t) },
                ["IsCanceledGame"] = g.Canceled, ["IsCanceled"] = g.Canceled, ["Canceled"] = g.Canceled, ["IsPostponed"] = g.Postponed, ["Postponed"] = g.Postponed,
                ["RescheduledMessage"] = g.RescheduledMessage ?? "",
                ["Type"] = g.Canceled ? "Canceled" : g.Postponed ? "Postponed" : string.IsNullOrEmpty(g.RescheduledMessage) ? "Game" : "Rescheduled", ["EventType"] = "Game", ["IsPractice"] = false, ["IsGame"] = true,
                ["Record"] = Record(s, t), ["SchoolLevel"] = school.Name + " " + level.Name,
                ["HaveSaveAccess"] = viewer != null && (t.CoachIds.Contains(viewer.Id) || viewer.Kind == Kinds.AthleticDirector || viewer.Kind == Kinds.Trainer),
                ["GameAttachmentId"] = g.Attachments.Count > 0 ? (int)g.Attachments[0]["GameAttachmentId"] : 0,
                ["HasAttachment"] = g.Attachments.Count > 0,
                ["Result"] = g.OwnScore.HasValue && g.OppScore.HasValue ? (g.OwnScore > g.OppScore ? "W" : g.OwnScore < g.OppScore ? "L" : "T") + $" {g.OwnScore}-{g.OppScore}" : "",
                ["CalendarUrl"] = $"Schedules/iCalFeed.aspx?Tm={t.Id}",
            };
            if (g.OwnScore.HasValue) d["OwnScore"] = g.OwnScore.Value;
            if (g.OppScore.HasValue) d["OppScore"] = g.OppScore.Value;
            return d;
        }

        public static Dictionary<string, object> Practice(Store s, Practice p, UserRecord viewer = null)
        {
            var t = s.Team(p.TeamId); var school = s.School(t.SchoolId); var sport = s.Sport(t.SportId); var level = s.Level(t.LevelId);
            var v = s.Venue(p.VenueId); var district = s.District(school.DistrictId);
            string title = string.IsNullOrWhiteSpace(p.Title) ? $"{s.TeamTitle(t)} Practice ({level.Name} {sport.Name})" : p.Title;
            string venue = v?.Name ?? p.Facility ?? "";
            return new Dictionary<string, object>
            {
                ["ID"] = p.Id, ["PracticeID"] = p.Id, ["PracticeId"] = p.Id, ["EventID"] = p.Id, ["PracticeGuid"] = p.Guid, ["Guid"] = p.Guid,
                ["TeamID"] = t.Id, ["TeamGuid"] = t.Guid, ["TeamName"] = s.TeamTitle(t), ["SchoolID"] = school.Id, ["SchoolName"] = school.Name,
                ["SportID"] = sport.Id, ["SportName"] = sport.Name, ["LevelID"] = level.Id, ["LevelName"] = level.Name, ["LevelShortName"] = level.ShortName,
                ["DistrictID"] = district.Id, ["DistrictGuid"] = district.Guid, ["ModeType"] = (int)ModeOf(sport),
                ["Gender"] = t.Gender, ["Group"] = new[] { Team(s, t) },
                ["ParentId"] = p.ParentId, ["SchoolId"] = school.Id, ["SportId"] = sport.Id, ["LevelId"] = level.Id, ["TeamId"] = t.Id,
                ["StartDate"] = p.Start, ["EndDate"] = p.End, ["Date"] = p.Start, ["StartTime"] = p.Start.ToString("HH:mm"), ["EndTime"] = p.End.ToString("HH:mm"),
                ["StartTBD"] = false, ["EndTBD"] = false,
                ["FacilityName"] = venue, ["Facility"] = venue, ["VenueID"] = p.VenueId,
                ["Address"] = v?.Address ?? "", ["City"] = v?.City ?? "", ["State"] = v?.State ?? "", ["Zip"] = v?.Zip ?? "",
                ["FullAddress"] = v == null ? "" : $"{v.Address}, {v.City} {v.State} {v.Zip}",
                ["GameTitle"] = title, ["Title"] = title, ["OppTeamName"] = "", ["Location"] = "H",
                ["SpecialNotes"] = p.Notes ?? "", ["Notes"] = p.Notes ?? "", ["Details"] = p.Notes ?? "", ["GameNotes"] = p.Notes ?? "",
                ["IsCanceledGame"] = p.Canceled, ["IsCanceled"] = p.Canceled, ["Canceled"] = p.Canceled,
                ["Type"] = "Practice", ["EventType"] = "Practice", ["IsPractice"] = true, ["IsGame"] = false,
                ["SchoolLevel"] = school.Name + " " + level.Name, ["Record"] = Record(s, t),
                ["HaveSaveAccess"] = viewer != null && (t.CoachIds.Contains(viewer.Id) || viewer.Kind == Kinds.AthleticDirector),
                ["GameAttachmentId"] = 0,
                // The alert detail's names (AlertPracticeDetail).
                ["EventTitle"] = title, ["Venue"] = venue, ["VenueAddress"] = v == null ? "" : $"{v.Address}, {v.City} {v.State} {v.Zip}",
                ["EventNotes"] = p.Notes ?? "", ["DisplayDateTimeStart"] = p.Start.ToString("MM/dd/yyyy h:mm tt"), ["DisplayDateTimeEnd"] = p.End.ToString("MM/dd/yyyy h:mm tt"),
                ["updated_Columns"] = p.Canceled ? "Canceled" : "",
            };
        }

        /// <summary>
        /// A game for the alert detail (the app's AlertGameDetail, whose GameType is the type's name);
        /// otherwise as Event.
        /// </summary>
        public static Dictionary<string, object> AlertGame(Store s, Game g, UserRecord viewer = null)
        {
            var d = Event(s, g, viewer);
            d["GameType"] = s.Data.GameTypes.FirstOrDefault(x => x.Id == g.GameTypeId)?.Name ?? "";
            return d;
        }

        /// <summary>A practice for the alert detail, as the app's AlertPracticeDetail.</summary>
        public static LorvaRel.Objects.AlertPracticeDetail AlertPractice(Store s, Practice p)
        {
            var d = Practice(s, p);
            return new LorvaRel.Objects.AlertPracticeDetail
            {
                EventTitle = (string)d["EventTitle"], SchoolName = (string)d["SchoolName"], SportName = (string)d["SportName"], LevelName = (string)d["LevelName"],
                TeamName = (string)d["TeamName"], DisplayDateTimeStart = (string)d["DisplayDateTimeStart"], DisplayDateTimeEnd = (string)d["DisplayDateTimeEnd"],
                Venue = (string)d["Venue"], VenueAddress = (string)d["VenueAddress"], EventNotes = (string)d["EventNotes"], updated_Columns = (string)d["updated_Columns"],
            };
        }

        /// <summary>The app's mode of a sport: the seed's 2 (fine arts) is the app's FineArts, any other its Sport.</summary>
        public static LorvaRel.Objects.Enums.ModeType ModeOf(Sport sport) =>
            sport.ModeType == 2 ? LorvaRel.Objects.Enums.ModeType.FineArts : LorvaRel.Objects.Enums.ModeType.Sport;

        /// <summary>
        /// A district's mode from its schools' teams, as the app's ModeType: Traditional with athletics
        /// only, FineArts with fine arts only, Hybrid with both. The app's DistrictModeType is one more.
        /// </summary>
        public static LorvaRel.Objects.Enums.ModeType DistrictMode(Store s, District d)
        {
            var modes = s.Data.Teams.Where(t => s.School(t.SchoolId)?.DistrictId == d.Id).Select(t => ModeOf(s.Sport(t.SportId))).Distinct().ToList();
            return modes.Count > 1 ? LorvaRel.Objects.Enums.ModeType.Hybrid : modes.FirstOrDefault();
        }

        public static string Record(Store s, Team t)
        {
            var played = s.Data.Games.Where(g => g.TeamId == t.Id && g.OwnScore.HasValue && g.OppScore.HasValue && !g.Canceled).ToList();
            int w = played.Count(g => g.OwnScore > g.OppScore), l = played.Count(g => g.OwnScore < g.OppScore), tie = played.Count - w - l;
            return tie > 0 ? $"{w}-{l}-{tie}" : $"{w}-{l}";
        }

        public static Dictionary<string, object> Team(Store s, Team t, IEnumerable<object> events = null)
        {
            var school = s.School(t.SchoolId); var sport = s.Sport(t.SportId); var level = s.Level(t.LevelId); var season = s.Season(t.SeasonId);
            var district = s.District(school.DistrictId);
            var d = new Dictionary<string, object>
            {
                ["TeamID"] = t.Id.ToString(), ["TeamIDInt"] = t.Id, ["ID"] = t.Id, ["TeamGuid"] = t.Guid,
                ["SchoolID"] = school.Id.ToString(), ["SchoolIDInt"] = school.Id, ["SchoolName"] = school.Name,
                ["TeamName"] = s.TeamTitle(t), ["SportName"] = sport.Name, ["SportID"] = sport.Id, ["SportIDInt"] = sport.Id,
                ["LevelName"] = level.Name, ["LevelID"] = level.Id, ["LevelShortName"] = level.ShortName, ["Gender"] = t.Gender,
                ["Record"] = Record(s, t), ["DistrictGuid"] = district.Guid, ["DistrictID"] = district.Id, ["IsDefaultDateFormat"] = district.UsingMonthNameDateFormat,
                ["FullAddress"] = $"{school.Address}, {school.City} {school.State} {school.Zip}",
                ["ScheduleYear"] = (season?.Year ?? DateTime.Now.Year).ToString(), ["ScheduleYearText"] = season?.YearText ?? "",
                ["Logo"] = "", ["LogoThumbnail"] = "", ["BrushfireURL"] = "",
            };
            if (events != null)
            {
                var list = events.ToList();
                d["Events"] = list; d["TotalRecords"] = list.Count.ToString();
            }
            return d;
        }

        static string NullIfEmpty(string value) => string.IsNullOrEmpty(value) ? null : value;

        public static object Pairs<T>(IEnumerable<T> items, Func<T, int> id, Func<T, string> value) => items.Select(x => Pair(id(x), value(x))).ToList();
    }
}
