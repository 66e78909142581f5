/*
 * Carries a request that sets the archived state for a list of message notifications, each
 * identified by a notification ID and two user GUIDs.
 */
using System;
using System.Collections.Generic;

namespace RalriVio.Models.APIModel
{
    public class ArchivePostModel
    {
        public List<ArchivedMessageList> ArchivedMessageList { get; set; }
        public bool IsArchived { get; set; }
    }
    public class ArchivedMessageList
    {
        public int NotificationID { get; set; }
        public Guid UserGuid { get; set; }
        public Guid RecipientUserGuid { get; set; }
    }
}
