namespace RalriVio.Models
{
    /// <summary>
    /// A chat recipient row: the chat, the recipient, a numeric recipient type and whether the
    /// entry is active.
    /// </summary>
    public class Recipients
    {
        public Guid chatId { get; set; }
        public Guid recipientId { get; set; }
        public string recipientName { get; set; }
        public int recipientType { get; set; }
        public string profilePicture { get; set; }
        public DateTimeOffset createdDate { get; set; }
        public bool active { get; set; }
    }
    /// <summary>
    /// A participant shown in the chat history, keyed by userUuid.
    /// </summary>
    public class ChatHistoryCellParticipant
    {
        public string name { get; set; }
        public string userType { get; set; }
        public Guid userUuid { get; set; }
    }
    /// <summary>
    /// One chat of a chat list (ChatApiCallCoach.GetChatList): whom and what it is linked to, its
    /// recipients and last message, and the texts that the list shows, filled in by the page
    /// models after loading.
    /// </summary>
    public class ChatHistoryCell : System.ComponentModel.INotifyPropertyChanged
    {
        public Guid ChatId { get; set; }
        public Guid AthleteGUID { get; set; }
        public Guid DistrictId { get; set; }
        public LorvaRel.Objects.Enums.ChatLinkType? LinkType { get; set; }
        public Guid? LinkId { get; set; }
        public string LinkFullName { get; set; }
        public string LinkInfo { get; set; }
        public bool HaveParentalConsent { get; set; }
        public LorvaRel.Objects.Enums.HealthAction HealthActionTaken { get; set; }
        public List<LorvaRel.Objects.ChatRecipient> Recipients { get; set; } = new List<LorvaRel.Objects.ChatRecipient>();
        public bool IsLastMessageRead { get; set; }
        public string DisplayLastMessage { get; set; }
        public string LastMessageTimeStamp { get; set; }
        public string DisplayMessageRecipients { get; set; }
        public string DisplayMessageHeader { get; set; }

        private string unreadIcon;
        /// <summary>
        /// The unread mark of the row; empty once the chat is read.
        /// </summary>
        public string UnreadIcon
        {
            get => unreadIcon;
            set
            {
                unreadIcon = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(UnreadIcon)));
            }
        }

        public bool IsClosed { get; set; }
        public DateTime? InjuryClosedDate { get; set; }
        public string InjuryStatus { get; set; }
        /// <summary>
        /// The swipe action of the row: "Close Chat" on red for an open chat, "Open Chat" on green
        /// for a closed one.
        /// </summary>
        public string SwipeBackgroundColor { get; set; }
        public string SwipeText { get; set; }

        private string recipientsNameList;
        /// <summary>
        /// The recipients' names as the list shows them; when the server sends none, the names of
        /// Recipients joined with ", ".
        /// </summary>
        public string RecipientsNameList
        {
            get => recipientsNameList ?? string.Join(", ", (Recipients ?? new List<LorvaRel.Objects.ChatRecipient>()).Select(r => r.RecipientName));
            set => recipientsNameList = value;
        }

        private bool isSlideOut;
        /// <summary>
        /// Whether the row's swipe item is showing; a tap on such a row only slides it back.
        /// </summary>
        public bool IsSlideOut
        {
            get => isSlideOut;
            set
            {
                isSlideOut = value;
                PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(nameof(IsSlideOut)));
            }
        }

        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;
    }
}
