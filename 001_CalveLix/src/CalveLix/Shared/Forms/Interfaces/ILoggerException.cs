/*
 * Logs an exception with its class, method and trace, and both flags default to false.
 */
using System;

namespace CalveLix.Shared.Forms.Interfaces
{
    public interface ILoggerException
    {
        void LogErrors(string className, string methodName, string message, Exception ex, string sTrace, bool isSync = false, bool isHandled = false);
    }
}
