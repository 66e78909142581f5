using Microsoft.AspNetCore.SignalR.Client;
using Newtonsoft.Json;
using RalriVio.Helpers;
using RalriVio.Services;
using RalriVio.ViewModels;
using System.Runtime.InteropServices.JavaScript;
namespace RalriVio.Pages.Coach;

public partial class MessageDetailsAndReplyPage : ContentPage
{
    protected new async void OnBackButtonPressed()
    {
        // SelectedMessage must be set before back; null throws here.
        if (ViewModel.SelectedMessage.IsMessengerV2)
        {
            // Messenger V2 messages return to the previous screen, skipping the default back
            // handling.
            GoToPreviousScreen();
        }
        else
        {
            base.OnBackButtonPressed();
        }
    }
}
