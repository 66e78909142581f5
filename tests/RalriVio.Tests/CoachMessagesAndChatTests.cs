using Xunit;

namespace RalriVio.Tests
{
    /// <summary>The coach's messages (issue 17) and chat (issue 18), through the host and the backend stand-in.</summary>
    [Collection("phone")]
    public class CoachMessagesAndChatTests
    {
        readonly Phone phone;

        public CoachMessagesAndChatTests(Phone phone) => this.phone = phone;

        static readonly string[] CoachLogin =
        {
            "tap \"I work at a school\"", "type UserNameEntry coach@riverbend.example", "type PasswordEntry Coach#2025", "tap LoginButton", "show",
        };

        static string[] AsCoach(params string[] commands) => CoachLogin.Concat(commands).ToArray();

        /// <summary>Compose from the menu: the school, its year's search, then the staff or the default "players and parents" result.</summary>
        static readonly string[] ComposeSearch =
        {
            "tap Compose", "tap SchoolLabel", "row SchoolList 0", "tap Continue",
        };

        [Fact]
        public void TheCoachsMessengerListsTheThreadAndOpensItsReplies()
        {
            var output = phone.Run(Phone.NewData(), AsCoach("tap Messages", "tap \"Staff meeting\"", "show"));
            Assert.Contains("Chris Whitfield | ", output);
            var thread = Phone.Last(output);
            Assert.Contains("=== MessageDetailsAndReplyPage", thread);
            Assert.Contains("Coaches' meeting Monday 7:00 AM in the field house.", thread);
            Assert.Contains("Pat Okafor | I will bring the injury report.", thread);
        }

        [Fact]
        public void AMessageComposedToATeamsParentsReachesTheParentsInbox()
        {
            var subject = "Bus time " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var sent = phone.Run(Phone.NewData(), AsCoach(ComposeSearch.Concat(new[]
            {
                "pick SportPicker Football", "pick LevelPicker Varsity", "tap SearchButton", "tap Next",
                "pick SchoolPicker Direct message", "tap Next",
                $"type \"Enter subject\" {subject}", "type \"Start messaging\" The bus leaves at 4 PM.", "tap Send",
            }).ToArray()));
            Assert.Contains("=== SentMessageSuccessfullyPage", Phone.Last(sent));
            Assert.Contains("Message successful", Phone.Last(sent));

            var inbox = phone.Run(Phone.NewData(), "tap \"I dont work at a school\"", "tap \"I am a parent\"", "tap Continue",
                "type UserNameEntry parent@family.example", "type PasswordEntry Parent#2025", "tap LoginButton", "show", "tap Messages", "show");
            Assert.Contains("=== NewMessengerPage", Phone.Last(inbox));
            Assert.Contains($"Dana Morales | ", Phone.Last(inbox));
            Assert.Contains($"{subject} | The bus leaves at 4 PM.", Phone.Last(inbox));
        }

        [Fact]
        public void AMessageToTheTrainerReachesTheTrainersMessenger()
        {
            var subject = "Ankle check " + Guid.NewGuid().ToString("N").Substring(0, 6);
            var sent = phone.Run(Phone.NewData(), AsCoach(ComposeSearch.Take(1).Concat(new[] { "tap StaffOnlyRadio" }).Concat(ComposeSearch.Skip(1)).Concat(new[]
            {
                "tap SearchButton", "row CheckBoxList 0", "row CheckBoxList 1", "tap Next", "pick SchoolPicker Direct message", "tap Next",
                $"type \"Enter subject\" {subject}", "type \"Start messaging\" Please look at Jordan today.", "tap Send",
            }).ToArray()));
            Assert.Contains("Pat Okafor(Staff)", sent);
            Assert.Contains("=== SentMessageSuccessfullyPage", Phone.Last(sent));

            var trainer = phone.Run(Phone.NewData(), "tap \"I work at a school\"", "type UserNameEntry trainer@riverbend.example",
                "type PasswordEntry Trainer#2025", "tap LoginButton", "show", "tap Messages", "show");
            Assert.Contains("=== MessengerPage", Phone.Last(trainer));
            Assert.Contains($"Dana Morales | ", Phone.Last(trainer));
            Assert.Contains($"{subject} | Please look at Jordan today.", Phone.Last(trainer));
        }

        [Fact]
        public void ComposeWithNoRecipientIsRefused()
        {
            var output = phone.Run(Phone.NewData(), AsCoach(ComposeSearch.Take(1).Concat(new[] { "tap StaffOnlyRadio" }).Concat(ComposeSearch.Skip(1)).Concat(new[]
            {
                "tap SearchButton", "row CheckBoxList 0", "tap Next",
            }).ToArray()));
            var screen = Phone.Last(output);
            Assert.Contains("Please select at least one participant", screen);
            Assert.Contains("=== ComposeMessageSearchResultPage", screen);
        }
    }
}
