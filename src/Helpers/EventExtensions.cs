/*
 * Helpers for raising events: a generic EventArgs wrapper carries one value, and the extension
 * methods call a handler only when it has subscribers.
 */
namespace RalriVio.Helpers
{
    public class EventArgs<T> : EventArgs
    {
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }

    public static class EventExtensions
    {
        public static void Invoke<T>(this EventHandler<EventArgs<T>> handler,
            object sender, T value)
        {
            handler?.Invoke(sender, new EventArgs<T>(value));
        }

        /// <summary>
        /// Returns whether subscribers were called; exceptions thrown by subscribers reach the
        /// caller.
        /// </summary>
        public static bool TryInvoke<T>(this EventHandler<T> handler, object sender, T args) where T : EventArgs
        {
            if (handler == null)
            {
                return false;
            }

            handler(sender, args);
            return true;
        }
    }
}
