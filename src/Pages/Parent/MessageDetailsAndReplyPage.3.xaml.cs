using Microsoft.Maui.Controls;
using Microsoft.Maui.Controls.Xaml;
using LorvaRel.Objects.StaticModels;
using ReobjectsSD.StaticModels.StaticData;
using RalriVio.Services;
using RalriVio.Data.Cache;
using RalriVio.Helper.Helper;
using RalriVio.Manager.Communication;
using RalriVio.Manager.Helper;
using UserDialogs = Acr.UserDialogs.UserDialogs;

namespace RalriVio.Pages.Parent;

[XamlFilePath("Pages/Parent/MessageDetailsAndReplyPage.xaml")]
public partial class MessageDetailsAndReplyPage : ContentPage
{
}
