/*
 * Binds one handler to a single issuer and event name pair. The handler runs only when a trigger
 * call names both exactly, and any mismatch throws.
 */
namespace RalriVio.Helpers
{
    public class CrossComChannel
    {
        string Issuer;
        string EventName;
        Action<List<object>> Handler;

        public CrossComChannel(string issuer, string eventName, Action<List<object>> h)
        {
            if (string.IsNullOrEmpty(issuer) ||
                string.IsNullOrEmpty(eventName))
                {
                    throw new Exception("Event issuer and event name cant be empty");
                }
            this.Handler = h;
            this.Issuer = issuer;
            this.EventName = eventName;
        }

        public void TriggerEvent(
            string issuer, string eventName, List<object> o = null)
        {
            // Both checks use ordinal, case-sensitive string equality, so "Shell" does not match
            // "shell".
            if (issuer != this.Issuer)
            {
                throw new Exception("Caller doesn't have authority to issue event");
            }
            if (eventName != this.EventName)
            {
                throw new Exception("Caller attemps to issue a non-existing event");
            }
            // With a null handler, a trigger that passes both checks does nothing.
            this.Handler?.Invoke(o);
        }
    }
}
