// Stand-in for Android.Widget of Mono.Android: a toast, shown through the host's text front, and
// the text view inside it.
namespace Android.Widget
{
    public enum ToastLength
    {
        Long = 1,
    }

    public class TextView : Android.Views.View
    {
        Android.Graphics.Color textColor;
        float textSize;

        internal string Text { get; set; }

        public void SetTextColor(Android.Graphics.Color color) => textColor = color;

        public void SetTextSize(Android.Util.ComplexUnitType unit, float size) => textSize = size;
    }

    /// <summary>A button (no member is used; the web-view helpers name it in a using alias).</summary>
    public class Button : TextView
    {
    }

    public class Toast : Java.Lang.Object
    {
        readonly TextView message;
        readonly ToastLength duration;
        Android.Views.GravityFlags gravity;

        Toast(string text, ToastLength duration)
        {
            message = new TextView { Id = Android.Resource.Id.Message, Text = text };
            View = new Android.Views.View();
            View.AddChild(message);
            this.duration = duration;
        }

        /// <summary>The toast's view: a background holding the message text view.</summary>
        public Android.Views.View View { get; }

        public static Toast MakeText(Android.Content.Context context, string text, ToastLength duration)
        {
            return new Toast(text, duration);
        }

        public void SetGravity(Android.Views.GravityFlags gravity, int xOffset, int yOffset) => this.gravity = gravity;

        /// <summary>Shows the text through the host's front; a toast needs no answer.</summary>
        public void Show()
        {
            StandIn.Front.Show(new StandIn.Shown { Kind = "toast", Message = message.Text }, waits: false);
        }
    }
}
