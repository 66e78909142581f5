/*
 * Reads the device's reported network access and turns it into a status string;
 * IsInternetAvailableAsync maps that string to a bool and shows a localized alert on the main page
 * when there is no internet.
 */
using System;
using System.Net.Http;
using System.Threading.Tasks;
using Microsoft.Maui.Networking;
using RalriVio.LanguageResource;

namespace RalriVio.Helpers;

public static class ConnectivityHelper
{
	private const string IOS_URL = "https://www.apple.com/library/test/success.html";
	private const string ANDROID_URL = "https://www.google.com";
	private const string NO_INTERNET = "NoInternet";
	private const string LIMITED = "Limited";
	private const string CONNECTED = "Connected";
	private const int RESPONSE_TIME = 3;


	public static async Task<bool> IsInternetAvailableAsync()
	{
		var returnStatus = false;
		try
		{
			var internetStatus = await GetInternetStatusAsync();
			// Only CONNECTED yields true; any other status yields false.
			switch (internetStatus)
			{
				case NO_INTERNET:
					await App.Current.MainPage.DisplayAlert(AppResources.ConnectionIssue, AppResources.InternetNotConnected, AppResources.Ok);
					break;
				case CONNECTED:
					returnStatus = true;
					break;
			}
			return returnStatus;
		}
		catch (Exception)
		{
			return returnStatus;
		}
	}

	public static async Task<string> GetInternetStatusAsync()
	{
		try
		{
			// Only NetworkAccess.Internet counts as connected, so ConstrainedInternet or Local
			// report NO_INTERNET; no HTTP request is made.
			if (Connectivity.Current.NetworkAccess != NetworkAccess.Internet)
			{
				return NO_INTERNET;
			}

			return CONNECTED;
		}
		catch (Exception ex)
		{
			// A failure while reading connectivity is treated as no internet.
			return NO_INTERNET;
		}
	}
}
