/*
 * Exposes a user name, an app version and a text color as bindable properties, which the view's
 * XAML reads through the binding context set in the constructor.
 */
namespace RalriVio.Views;

public partial class CurrentlyLoggedInView : ContentView
{
	/// <summary>
	/// No default value is given, so each of these properties starts as null until a caller sets or
	/// binds it.
	/// </summary>
	public static BindableProperty CurrentUserNameProperty = BindableProperty.Create(nameof(CurrentUserName), typeof(string), typeof(CurrentlyLoggedInView));
	public static BindableProperty AppVersionProperty = BindableProperty.Create(nameof(AppVersion), typeof(string), typeof(CurrentlyLoggedInView));
	public static BindableProperty LoggedInViewTextColorProperty = BindableProperty.Create(nameof(LoggedInViewTextColor), typeof(Color), typeof(CurrentlyLoggedInView));

	private static void OnTextColorChanged(BindableObject bindable, object oldValue, object newValue)
    {
		if (bindable is CurrentlyLoggedInView currentlyLoggedInView)
		{
			currentlyLoggedInView.LoggedInViewTextColor = newValue as Color;
		}
    }

	public string CurrentUserName
	{
		get => (string)GetValue(CurrentUserNameProperty);
		set => SetValue(CurrentUserNameProperty, value);
	}

	public string AppVersion
    {
        get => (string)GetValue(AppVersionProperty);
        set => SetValue(AppVersionProperty, value);
    }

	public Color LoggedInViewTextColor
	{
		get => (Color)GetValue(LoggedInViewTextColorProperty);
		set => SetValue(LoggedInViewTextColorProperty, value);
	}

	public CurrentlyLoggedInView()
	{
		InitializeComponent();
		// Binding only the inner Container to this view lets its XAML read these properties, while
		// the view's own BindingContext stays free for bindings from the parent page.
		Container.BindingContext = this;
	}
}
