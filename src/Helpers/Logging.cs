/*
 * Sends log records to the server. LogInfo wraps its arguments in a LogEntry, serializes it to
 * JSON with Newtonsoft.Json, and posts it to the Logging/LogInfo/ endpoint. In messenger version
 * one mode the post goes through DataService; in any other mode it goes through RestService.
 */
using System;
using RalriVio.Enums;

namespace RalriVio.Helpers
{
    public sealed class Logging
    {
        public void LogInfo(string className, LogSeverity severity, string user, string exception)
        {
            LogEntry objLogEntry = new LogEntry(className, severity, user, exception);
            string data = Newtonsoft.Json.JsonConvert.SerializeObject(objLogEntry);
            if (App.CurrentAppMode == AppMode.MessengerVersionOne)
            {
                // The call's result is discarded, so LogInfo does not wait for the post to finish
                // and does not see its outcome.
                _ = DataService.postDataToServiceWithBasic("Logging/LogInfo/", data);
            }
            else
            {
                _ = RestService.postDataToServiceWithBasicForgot("Logging/LogInfo/", data);
            }
        }

        /// <summary>
        /// Converts the exception to a string and delegates to the string overload, so both
        /// overloads send the same payload shape.
        /// </summary>
        public void LogInfo(string className, LogSeverity severity, string user, Exception exception)
        {
            LogInfo(className, severity, user, exception.ConvertToString());
        }
    }

    /// <summary>
    /// Instead of passing each of parameter in methods
    /// creating a wrapper object which holds all the variables
    /// </summary>
    public class LogEntry
    {
        public LogEntry()
        {

        }

        public LogEntry(string className, LogSeverity severity, string user, string exception)
        {
            ClassName = className;
            Severity = severity;
            User = user;
            Exception = exception;
        }

        public string ClassName { get; set; }
        public LogSeverity Severity { get; set; }
        public string User { get; set; }
        public string Exception { get; set; }
    }
}
