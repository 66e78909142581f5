using System;
using RalriVio.Enums;

namespace RalriVio.Models
{
    /// <summary>
    /// Where the user was in a messenger list (tab, filters, page) before opening a message, so
    /// the list comes back the same.
    /// </summary>
    public class MessageInformation
    {
        public int TabIndex { get; set; }
        public MessageFilterType SelectedMessageFilterType { get; set; }
        public string Rows { get; set; }
        public int SelectedMessageType { get; set; }
        public int PageNumber { get; set; }
        public int SelectedMessageStatus { get; set; }
        public string AthleteNameOrSID { get; set; }
        public DateTime StartSelectedDate { get; set; }
        public DateTime EndSelectedDate { get; set; }
        public string SelectedMessagesTypeText { get; set; }
    }
}
