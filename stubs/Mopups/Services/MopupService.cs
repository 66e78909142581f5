// Stand-in for Mopups' MopupService (Mopups.Services): the stack of popup pages shown over the
// app. PushAsync shows a page through the host's text front (StandIn.Front) as a "popup" whose
// Content is the page; PopAsync takes the top one away. A page that the user dismisses through the
// front leaves the stack too.
using Mopups.Pages;
using StandIn;

namespace Mopups.Services
{
    public class MopupService
    {
        readonly List<(PopupPage Page, Shown Shown)> stack = new List<(PopupPage Page, Shown Shown)>();

        public static MopupService Instance { get; } = new MopupService();

        /// <summary>The pages shown, the top one last.</summary>
        public IReadOnlyList<PopupPage> PopupStack
        {
            get { lock (stack) return stack.Select(e => e.Page).ToList(); }
        }

        public Task PushAsync(PopupPage page, bool animate = true)
        {
            var shown = new Shown { Kind = "popup", Title = page.Title, Content = page };
            lock (stack) stack.Add((page, shown));
            Front.Show(shown).ContinueWith(_ =>
            {
                lock (stack) stack.RemoveAll(e => ReferenceEquals(e.Shown, shown));
            });
            return Task.CompletedTask;
        }

        /// <summary>Takes the top page away; throws when none is shown.</summary>
        public Task PopAsync(bool animate = true)
        {
            (PopupPage Page, Shown Shown) top;
            lock (stack)
            {
                if (stack.Count == 0)
                {
                    throw new InvalidOperationException("No popup page to pop.");
                }
                top = stack[stack.Count - 1];
                stack.RemoveAt(stack.Count - 1);
            }
            Front.Close(top.Shown);
            return Task.CompletedTask;
        }
    }
}
