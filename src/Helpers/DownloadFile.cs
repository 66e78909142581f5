/*
 * Wraps a URL string as the Value of a CommunityToolkit messenger message.
 */
using CommunityToolkit.Mvvm.Messaging.Messages;

namespace RalriVio.Helpers;

public class DownloadFile(string url) : ValueChangedMessage<string>(url){}
