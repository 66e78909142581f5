// Stand-in for NewRelic.MAUI.Plugin (not served here): the New Relic agent. Nothing is sent
// anywhere; what the app starts, records or reports is written to the log (standard error).
namespace NewRelic.MAUI.Plugin
{
    public static class CrossNewRelic
    {
        public static NewRelicMethods Current { get; } = new NewRelicMethods();
    }

    public class NewRelicMethods
    {
        int handlingUncaught;

        /// <summary>Starts the agent with the application token.</summary>
        public void Start(string applicationToken)
        {
            Log($"start (token {applicationToken})");
        }

        /// <summary>From now on an exception that nothing catches is reported too.</summary>
        public void HandleUncaughtException(bool shouldThrowFormattedException = true)
        {
            if (Interlocked.Exchange(ref handlingUncaught, 1) == 0)
            {
                AppDomain.CurrentDomain.UnhandledException += (s, e) => Log($"uncaught exception: {e.ExceptionObject}");
            }
        }

        /// <summary>Reports a handled exception with its attributes.</summary>
        public bool RecordException(Exception exception, IDictionary<string, object> attributes = null)
        {
            string details = attributes == null ? "" : " " + string.Join(", ", attributes.Select(a => $"{a.Key}={a.Value}"));
            Log($"exception:{details}{Environment.NewLine}{exception}");
            return true;
        }

        static void Log(string line)
        {
            Console.Error.WriteLine($"[NewRelic] {line}");
        }
    }
}
