/*
 * Turns a tapped push notification into navigation to the matching screen, for parent and coach
 * users on Android and iOS. Each platform entry point first copies the payload's common keys
 * (type, notification, record, history, title, subject and ID) into the shared instance's fields.
 * It then builds a UserMessage for message types 8 and 9 and hands it to a parent or coach routing
 * method. That method switches on the stored type code and calls an App navigation method. The
 * routing methods read the fields, so the same call must fill them first.
 */
using Plugin.Firebase.CloudMessaging.EventArgs;
using RalriVio.Models.APIModel;
using System;
using System.Linq;

namespace RalriVio.Helpers
{
    public class HandlePushNotification
    {
        /// <summary>
        /// The one shared instance, created lazily by Get. Because it is reused, the fields below
        /// keep the previous notification's values until the next entry point overwrites them.
        /// </summary>
        private static HandlePushNotification handlePushNotification;
        /// <summary>
        /// Payload values for the notification being handled, kept as strings. TypeID picks the
        /// screen in both routing methods; the others are passed through, some after integer
        /// conversion.
        /// </summary>
        private string TypeID = string.Empty;
        private string NotificationId = string.Empty;
        private string RecordID = string.Empty;
        private string HistoryId = string.Empty;
        private string Title = string.Empty;
        private string Subject = string.Empty;
        private string ID = string.Empty;

        /// <summary>
        /// Returns the shared instance, creating it on the first call; later calls return the same
        /// object with whatever field values it holds.
        /// </summary>
        public static HandlePushNotification Get()
        {
            if (handlePushNotification == null)
            {
                handlePushNotification = new HandlePushNotification();
            }
            return handlePushNotification;
        }

        /// <summary>
        /// Overwrites all seven fields from the intent's extras; the HistoryId field is read from
        /// the key HistoryID. Callers check that Extras is not null before calling.
        /// </summary>
        private void InitializeBasicAttributesForAndroid(global::Android.Content.Intent intent)
        {
            TypeID = intent.Extras.Get("TypeID").ConvertToString();
            NotificationId = intent.Extras.Get("NotificationId").ConvertToString();
            RecordID = intent.Extras.Get("RecordID").ConvertToString();
            HistoryId = intent.Extras.Get("HistoryID").ConvertToString();
            Title = intent.Extras.Get("Title").ConvertToString();
            Subject = intent.Extras.Get("Subject").ConvertToString();
            ID = intent.Extras.Get("ID").ConvertToString();
        }

        /// <summary>
        /// Android entry for parent users: fills the fields, builds the message and routes it.
        /// Exceptions from reading the extras are not caught here; only the routing step has its
        /// own catch.
        /// </summary>
        public void HandleParentNotificationAndroid(global::Android.Content.Intent intent)
        {
            if (intent == null) return;
            if (intent.Extras == null) return;

            if (intent != null && intent.Extras != null)
            {
                InitializeBasicAttributesForAndroid(intent);
                UserMessage userMessage = GetUserMessageObject(intent);
                HandleLogicOfPagesForParent(userMessage);
            }
        }

        /// <summary>
        /// Builds the UserMessage passed to the routing methods. Only type codes 8 and 9 fill it;
        /// for any other type a new, unfilled UserMessage is returned, which the routing methods do
        /// not use because only their 8 and 9 branches read it.
        /// </summary>
        private UserMessage GetUserMessageObject(global::Android.Content.Intent intent)
        {
            UserMessage userMessage = new UserMessage();

            if (TypeID == "9" || TypeID == "8")
            {
                userMessage.Subject = intent.Extras.Get("Subject").ConvertToString();
                userMessage.IsGroupMessage = intent.Extras.Get("IsGroupMessage").ConvertToString().ConvertToBool();
                userMessage.IsClosed = intent.Extras.Get("IsClosed").ConvertToString().ConvertToBool();
                userMessage.Details = intent.Extras.Get("Details").ConvertToString();
                userMessage.IsAnnounced = intent.Extras.Get("IsAnnounced").ConvertToString().ConvertToBool();
                userMessage.IsCloseThreadEnabled = intent.Extras.Get("IsCloseThreadEnabled").ConvertToString().ConvertToBool();
                userMessage.SenderID = intent.Extras.Get("SenderID").ConvertToString();
                userMessage.IsStarred = intent.Extras.Get("IsStarred").ConvertToString().ConvertToBool();
                userMessage.IsArchived = intent.Extras.Get("IsArchived").ConvertToString().ConvertToBool();
                // A nonzero SourceNotificationID wins over NotificationId. With
                // SourceNotificationID 57 and NotificationId 60 the message gets 57; if
                // SourceNotificationID converts to 0, it gets 60.
                int sourceNotificationID = intent.Extras.Get("SourceNotificationID").ConvertToString().ConvertToInteger();
                if (sourceNotificationID == 0)
                {
                    userMessage.NotificationId = intent.Extras.Get("NotificationId").ConvertToString().ConvertToInteger();
                }
                else
                {
                    userMessage.NotificationId = sourceNotificationID;
                }

                // Open threads get two-way communication; for a closed thread the flag is left as
                // the new UserMessage had it.
                if (!userMessage.IsClosed)
                {
                    userMessage.IsTwoWayCommunicationEnabled = true;
                }
            }

            return userMessage;
        }

        /// <summary>
        /// Android entry for coach users; same steps as the parent entry, but routed through the
        /// coach switch.
        /// </summary>
        public void HandleCoachNotificationAndroid(global::Android.Content.Intent intent)
        {
            if (intent != null && intent.Extras != null)
            {
                InitializeBasicAttributesForAndroid(intent);
                UserMessage userMessage = GetUserMessageObject(intent);
                HandleLogicOfPagesForCoach(userMessage);
            }
        }

        /// <summary>
        /// iOS counterpart of the two Android steps. It fills the same seven fields from the
        /// notification's Data entries and builds the UserMessage with the same type 8/9 and
        /// SourceNotificationID rules. Keys are matched through CommonHelper.AreStringsEqual,
        /// except SenderID, IsStarred and IsArchived, which use a plain == comparison.
        /// </summary>
        private UserMessage ExtractDataForiOS(FCMNotificationTappedEventArgs notificationData)
        {
            TypeID = notificationData.Notification.Data.FirstOrDefault(data => CommonHelper.AreStringsEqual(data.Key.ConvertToString(), "TypeID")).Value;
            NotificationId = notificationData.Notification.Data.FirstOrDefault(data => CommonHelper.AreStringsEqual(data.Key.ConvertToString(), "NotificationId")).Value;
            RecordID = notificationData.Notification.Data.FirstOrDefault(data => CommonHelper.AreStringsEqual(data.Key.ConvertToString(), "RecordID")).Value;
            HistoryId = notificationData.Notification.Data.FirstOrDefault(data => CommonHelper.AreStringsEqual(data.Key.ConvertToString(), "HistoryID")).Value;
            Title = notificationData.Notification.Data.FirstOrDefault(data => CommonHelper.AreStringsEqual(data.Key.ConvertToString(), "Title")).Value;
            Subject = notificationData.Notification.Data.FirstOrDefault(data => CommonHelper.AreStringsEqual(data.Key.ConvertToString(), "Subject")).Value;
            ID = notificationData.Notification.Data.FirstOrDefault(data => CommonHelper.AreStringsEqual(data.Key.ConvertToString(), "ID")).Value;

            UserMessage userMessage = new UserMessage();

            if (TypeID == "9" || TypeID == "8")
            {
                userMessage.Subject = notificationData.Notification.Data.FirstOrDefault(data => CommonHelper.AreStringsEqual(data.Key.ConvertToString(), "Subject")).Value;
                userMessage.IsGroupMessage = notificationData.Notification.Data.FirstOrDefault(data => CommonHelper.AreStringsEqual(data.Key.ConvertToString(), "IsGroupMessage")).Value.ConvertToBool();
                userMessage.IsClosed = notificationData.Notification.Data.FirstOrDefault(data => CommonHelper.AreStringsEqual(data.Key.ConvertToString(), "IsClosed")).Value.ConvertToBool();
                userMessage.Details = notificationData.Notification.Data.FirstOrDefault(data => CommonHelper.AreStringsEqual(data.Key.ConvertToString(), "Details")).Value;
                userMessage.IsAnnounced = notificationData.Notification.Data.FirstOrDefault(data => CommonHelper.AreStringsEqual(data.Key.ConvertToString(), "IsAnnounced")).Value.ConvertToBool();
                userMessage.IsCloseThreadEnabled = notificationData.Notification.Data.FirstOrDefault(data => CommonHelper.AreStringsEqual(data.Key.ConvertToString(), "IsCloseThreadEnabled")).Value.ConvertToBool();
                var sourceNotificationID = notificationData.Notification.Data.FirstOrDefault(data => CommonHelper.AreStringsEqual(data.Key.ConvertToString(), "SourceNotificationID")).Value.ConvertToInteger();

                if (sourceNotificationID == 0)
                {
                    userMessage.NotificationId = notificationData.Notification.Data.FirstOrDefault(data => CommonHelper.AreStringsEqual(data.Key.ConvertToString(), "NotificationId")).Value.ConvertToInteger();
                }
                else
                {
                    userMessage.NotificationId = sourceNotificationID;
                }

                userMessage.SenderID = notificationData.Notification.Data.FirstOrDefault(data => data.Key.ConvertToString() == "SenderID").Value;
                userMessage.IsStarred = notificationData.Notification.Data.FirstOrDefault(data => data.Key.ConvertToString() == "IsStarred").Value.ConvertToBool();
                userMessage.IsArchived = notificationData.Notification.Data.FirstOrDefault(data => data.Key.ConvertToString() == "IsArchived").Value.ConvertToBool();

                if (!userMessage.IsClosed)
                {
                    userMessage.IsTwoWayCommunicationEnabled = true;
                }
            }

            return userMessage;
        }

        /// <summary>
        /// iOS entry for parent users. A missing notification or data set does nothing. Any
        /// exception during extraction or routing is caught and dropped, ending the handling
        /// without navigation.
        /// </summary>
        public void HandleParentNotificationiOS(FCMNotificationTappedEventArgs notificationData)
        {
            try
            {
                if (notificationData != null && notificationData.Notification != null && notificationData.Notification.Data != null)
                {
                    HandleLogicOfPagesForParent(ExtractDataForiOS(notificationData));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// iOS entry for coach users, with the same null checks and exception handling as the
        /// parent entry.
        /// </summary>
        public void HandleCoachNotificationiOS(FCMNotificationTappedEventArgs notificationData)
        {
            try
            {
                if (notificationData != null && notificationData.Notification != null && notificationData.Notification.Data != null)
                {
                    HandleLogicOfPagesForCoach(ExtractDataForiOS(notificationData));
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Picks the parent screen from TypeID. Game alert types 1 to 5 also pass the type itself
        /// as an integer. Types 14 and 15 open a practice alert, 29 an announcement by ID, 9 a
        /// message, and 22 and 23 an injury and treatment record by ID. Any other code, including
        /// 8, returns without navigating, and exceptions from the App calls are swallowed.
        /// </summary>
        private void HandleLogicOfPagesForParent(UserMessage userMessage)
        {
            try
            {
                switch (TypeID)
                {
                    case "1":
                    case "2":
                    case "3":
                    case "4":
                    case "5":
                        {
                            // A null title becomes empty before it is passed on. Here this applies
                            // only to types 1 to 5, while the coach routing does it for every
                            // type.
                            if (string.IsNullOrEmpty(Title))
                            {
                                Title = string.Empty;
                            }

                            App.ShowMessengerVersionOneGameAlertDetailScreenParent(NotificationId, RecordID, HistoryId.ConvertToInteger(), Title, TypeID.ConvertToInteger());

                        }
                        break;
                    case "14":
                    case "15":
                        {
                            App.ShowMessengerVersionOnePracticeAlertDetailScreenParent(RecordID, HistoryId.ConvertToInteger(), NotificationId);
                        }
                        break;
                    case "29":
                        {
                            App.ShowAnnouncementInMessengerVersionOneParent(ID.ConvertToInteger(), Title);
                        }
                        break;
                    case "9":
                        {
                            // The new-UI setting chooses the screen: the version two page takes
                            // the whole UserMessage, the version one page only the notification ID
                            // as an integer.
                            if (App.Settings.GetShowNewUI())
                            {
                                App.ShowMessengerVersionTwoMessageDetailPageParent(userMessage);
                            }
                            else
                            {
                                App.ShowMessengerVersionOneMessageDetailPageParent(NotificationId.ConvertToInteger());
                            }
                        }
                        break;
                    case "22":
                    case "23":
                        {
                            if (App.Settings.GetShowNewUI())
                            {
                                App.ShowInjuryAndTreatmentInMessengerVersionTwoParent(ID.ConvertToInteger());
                            }
                            else
                            {
                                // With the new UI off, types 22 and 23 open the version one
                                // message page keyed by ID rather than NotificationId.
                                App.ShowMessengerVersionOneMessageDetailPageParent(ID.ConvertToInteger());
                            }
                        }
                        break;
                    default:
                        return;
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Picks the coach screen from TypeID: 1 to 5 open a game alert, 29 a version two message
        /// detail with the subject, 22 and 23 an injury record, and 8 and 9 a message. Codes 14 and
        /// 15, which parents handle, fall to default here and do nothing.
        /// </summary>
        private void HandleLogicOfPagesForCoach(UserMessage userMessage)
        {
            try
            {
                if (string.IsNullOrEmpty(Title))
                {
                    Title = string.Empty;
                }

                switch (TypeID)
                {
                    case "1":
                    case "2":
                    case "3":
                    case "4":
                    case "5":
                        {
                            App.ShowMessengerVersionOneGameAlertDetailScreenCoach(RecordID, NotificationId);
                            break;
                        }
                    case "29":
                        {
                            App.ShowMessengerVersionTwoMessageDetailScreenForCoach(NotificationId, Subject);
                            break;
                        }
                    case "22":
                    case "23":
                        {
                            if (App.Settings.GetShowNewUI())
                            {
                                App.ShowInjuryAndTreatmentInMessengerVersionTwoCoach(ID.ConvertToInteger());
                            }
                            else
                            {
                                // Version one coach screens also take App.DistrictGuid, converted
                                // through CommonHelper.ConvertToGuid.
                                App.ShowMessengerVersionOneMessageDetailScreenInCoach(ID.ConvertToInteger(), CommonHelper.ConvertToGuid(App.DistrictGuid));
                            }
                            break;
                        }
                    case "8":
                    case "9":
                        {
                            if (App.Settings.GetShowNewUI())
                            {
                                // The version two inbox page takes the UserMessage that was built
                                // only for types 8 and 9.
                                App.ShowMessengerVersionTwoInboxMessageDetailCoach(userMessage);
                            }
                            else
                            {
                                App.ShowMessengerVersionOneMessageDetailScreenInCoach(NotificationId.ConvertToInteger(), CommonHelper.ConvertToGuid(App.DistrictGuid));
                            }
                            break;
                        }
                    default:
                        return;
                }
            }
            catch (Exception)
            {
            }
        }
    }
}
