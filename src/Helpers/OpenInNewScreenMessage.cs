/*
 * Carries a URL string as Value, as a message type distinct from DownloadFile.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace RalriVio.Helpers;

public class OpenInNewScreenMessage(string url) : ValueChangedMessage<string>(url){}
