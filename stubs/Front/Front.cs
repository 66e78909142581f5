// Stand-in plumbing, not a package: the channel through which the stand-ins of dialogs, toasts,
// popups, launchers and intents show something to the user. The host's text front sets Show; until
// it does, what is shown waits in Pending and Answer gives the user's answer.
namespace StandIn
{
    /// <summary>
    /// One thing shown to the user: a kind ("alert", "confirm", "actionsheet", "prompt", "date",
    /// "loading", "toast", "popup", "launch" ...), its title and message, the buttons it offers and,
    /// for a prompt, the text it starts with. The answer is the button's text or the typed text;
    /// null is a cancel.
    /// </summary>
    public class Shown
    {
        public string Kind { get; set; }
        public string Title { get; set; }
        public string Message { get; set; }
        public string[] Buttons { get; set; } = Array.Empty<string>();
        public string Text { get; set; }
        public object Content { get; set; }
        public TaskCompletionSource<string> Answered { get; } = new TaskCompletionSource<string>(TaskCreationOptions.RunContinuationsAsynchronously);

        public override string ToString() => $"[{Kind}] {Title} {Message} {string.Join(" | ", Buttons)}".Trim();
    }

    public static class Front
    {
        static readonly List<Shown> pending = new List<Shown>();

        /// <summary>Set by the host: prints what is shown, and later completes its answer.</summary>
        public static Action<Shown> Showing { get; set; }

        /// <summary>What is shown and not yet answered, newest last.</summary>
        public static IReadOnlyList<Shown> Pending { get { lock (pending) return pending.ToList(); } }

        /// <summary>Shows one thing and waits for the user's answer. Things that need no answer
        /// (a toast, a launch) are answered with null at once.</summary>
        public static Task<string> Show(Shown shown, bool waits = true)
        {
            if (!waits)
            {
                shown.Answered.TrySetResult(null);
            }
            else
            {
                lock (pending) pending.Add(shown);
                shown.Answered.Task.ContinueWith(_ => { lock (pending) pending.Remove(shown); });
            }
            Showing?.Invoke(shown);
            return shown.Answered.Task;
        }

        /// <summary>Answers the newest pending thing; false when nothing waits.</summary>
        public static bool Answer(string answer)
        {
            Shown last;
            lock (pending) last = pending.LastOrDefault();
            return last != null && last.Answered.TrySetResult(answer);
        }

        /// <summary>Closes a pending thing without an answer (a loading box that hides).</summary>
        public static void Close(Shown shown) => shown?.Answered.TrySetResult(null);
    }
}
