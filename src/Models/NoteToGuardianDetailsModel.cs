using System.Collections.Generic;

namespace RalriVio.Models
{
    /// <summary>
    /// What the injury and treatment pages need to know of the messages to an athlete's guardians
    /// for one page (injury or treatment): the notices already sent and whether two-way messaging
    /// is on.
    /// </summary>
    public class NoteToGuardianDetailsModel
    {
        /// <summary>
        /// Whether the district lets guardians answer; the pages show two-way messaging only then.
        /// </summary>
        public bool IsTwoWayMessageEnable { get; set; }
        /// <summary>
        /// Whether the guardian section is shown at all.
        /// </summary>
        public bool IsShowTwoWayControl { get; set; }
        /// <summary>
        /// Whether the message thread of this page has been closed.
        /// </summary>
        public bool CloseThread { get; set; }
        /// <summary>
        /// The notices sent to the guardians for this page, oldest first; null or empty when none.
        /// </summary>
        public List<PushNotificationInfo> PushNotificationInfos { get; set; }
    }

    /// <summary>
    /// One notice sent to an athlete's guardians.
    /// </summary>
    public class PushNotificationInfo
    {
        /// <summary>
        /// Whether the guardians may answer this notice.
        /// </summary>
        public bool EnableTwoWayCommunication { get; set; }
    }
}
