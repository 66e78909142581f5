/*
 * Compares the running app version with a supplied latest version and fills a page model's version
 * popup: two title lines, a store string chosen by platform, and its visibility. Whether the popup
 * offers a cancel button depends on the app-wide force-upgrade flag.
 */
using RalriVio.PageModels.Shared;
using System;
using Microsoft.Maui.Controls;
using Microsoft.Maui.ApplicationModel;

namespace RalriVio.Helpers
{
    public class VersionCheck
    {
        string _uri = string.Empty;
        public VersionCheck()
        {
        }

        /// <summary>
        /// async void with no await inside, so it runs to completion synchronously. Any exception
        /// is caught and ignored, leaving whatever popup fields were already set.
        /// </summary>
        public async void checkVersion(string LatestAppVersion, BasePageModel basePageModel)
        {
            try
            {
                string appVersion = VersionTracking.CurrentVersion;
                // Plain string inequality, so any difference, older or newer, shows the popup.
                if (appVersion != LatestAppVersion)
                {
                    //show popup
                    string uri1 = string.Empty;
                    // Only the iOS runtime gets the Apple string, and every other platform gets
                    // the Google one.
                    if (Device.RuntimePlatform == "iOS") uri1 = LanguageResource.AppResources.ProductionStringApple;
                    else uri1 = LanguageResource.AppResources.ProductionStringGoogle;


                    basePageModel.PupopVersionTitleLatest = LanguageResource.AppResources.LatestVersionIs + " " + LatestAppVersion;
                    basePageModel.PupopVersionTitleCurrent = LanguageResource.AppResources.CurrentVersionIs + " " + appVersion;
                    basePageModel.PupopVersionMessage = uri1;
                    basePageModel.IsVersionPopupVisible = true;
                }
                else if (appVersion == LatestAppVersion)
                    basePageModel.IsVersionPopupVisible = false;


                // Applied whether or not the popup is shown.
                if (App.LorvaRelAppForceUpgrade)
                    basePageModel.IsVersionPopupCancelBtnVisible = false;
                else
                    basePageModel.IsVersionPopupCancelBtnVisible = true;

            }
            catch (Exception) { }
        }
    }
}
