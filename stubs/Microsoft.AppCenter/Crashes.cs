// Stand-in for Microsoft.AppCenter.Crashes (AppCenter, not served here): crash and error
// reporting. Nothing is sent anywhere; each reported error is written to the log (standard error).
namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        /// <summary>Reports a handled error with its properties.</summary>
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null)
        {
            string details = properties == null || properties.Count == 0 ? "" : " " + string.Join(", ", properties.Select(p => $"{p.Key}={p.Value}"));
            Console.Error.WriteLine($"[AppCenter] error:{details}{Environment.NewLine}{exception}");
        }
    }
}
