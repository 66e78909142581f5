// Stand-in for Android.Views of Mono.Android: views (held in memory, not drawn), the window's
// soft-input mode, and gravity.
namespace Android.Views
{
    public class View : Java.Lang.Object
    {
        readonly List<View> children = new List<View>();

        internal int Id { get; set; }

        public Android.Graphics.Drawables.Drawable Background { get; set; } = new Android.Graphics.Drawables.Drawable();

        /// <summary>No native view takes focus here, so there is none to clear.</summary>
        public void ClearFocus()
        {
        }

        internal void AddChild(View child) => children.Add(child);

        /// <summary>This view or the first descendant with that id, or null.</summary>
        public T FindViewById<T>(int id) where T : View
        {
            if (Id == id && this is T self)
            {
                return self;
            }
            return children.Select(c => c.FindViewById<T>(id)).FirstOrDefault(v => v != null);
        }
    }

    [Flags]
    public enum SoftInput
    {
        AdjustPan = 0x20,
    }

    [Flags]
    public enum GravityFlags
    {
        NoGravity = 0,
        Top = 0x30,
    }

    public class Window : Java.Lang.Object
    {
        SoftInput softInputMode;

        public void SetSoftInputMode(SoftInput mode) => softInputMode = mode;
    }
}
