// Stand-in for Plugin.MauiMtAdmob's MTEventArgs (Plugin.MauiMTAdmob.Extra): the arguments of an ad
// event. No ad is loaded here, so none is raised.
namespace Plugin.MauiMTAdmob.Extra
{
    public class MTEventArgs : EventArgs
    {
    }
}
