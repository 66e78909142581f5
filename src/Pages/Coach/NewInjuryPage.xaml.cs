using Microsoft.Maui.Controls;
using Mopups.Interfaces;
using RalriVio.Helpers;
using LorvaRel.Objects.Enums;
using LorvaRel.Objects;
using System.Text.Json;
using Newtonsoft.Json;
using RestSharp;
using CommunityToolkit.Maui.Views;
using Microsoft.Maui.ApplicationModel;
using System.Linq.Expressions;

namespace RalriVio.Pages.Coach
{
    public partial class NewInjuryPage : ContentPage
    {
        private sealed partial class rm
        {
        }
	public NewInjuryPage()
	{
		// Builds the controls declared in the page's XAML; must run first.
		InitializeComponent();
	}

	private sealed partial class PageState
	{
	}

	/// <summary>
	/// Sealed with no fields, so every instance carries no state.
	/// </summary>
	private sealed class rs
	{
		public rs()
		{
		}
	}

    private sealed partial class rt
    {
        /// <summary>
        /// Empty body, yet field initializers from other parts of this partial class still run.
        /// </summary>
        public rt()
        {
        }
    }

        private sealed partial class rv
        {
            public rv()
            {
            }
        }

	/// <summary>
	/// Private and sealed, so only this page can create or extend it.
	/// </summary>
	private sealed class PageScope
	{
		public PageScope()
		{
		}
	}
    }
}
