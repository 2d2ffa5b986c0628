/*
 * Passes each error report unchanged to the shared static Logger, so code written against
 * ILoggerException can log without referencing Logger directly.
 */
using System;
using CalveLix.Shared.Forms.Interfaces;
using CalveLix.Shared.Logging;
namespace Manager.CommonClass
{
    public class LoggerException : ILoggerException
    {
        public void LogErrors(string className, string methodName, string message, Exception ex, string sTrace, bool isSync = false, bool isHandled = false)
        {
            Logger.LogException(className, methodName, message, ex, sTrace, isSync, isHandled);
        }
    }
}
