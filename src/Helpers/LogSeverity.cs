/*
 * Log levels in rising order, from None at 0 to Fatal at 4, so levels compare numerically.
 */
namespace RalriVio.Helpers
{
    public enum LogSeverity
    {
        None, Info, Warn, Error, Fatal
    }
}
