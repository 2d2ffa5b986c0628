/*
 * Log severities in declared order, with None having the highest value.
 */
namespace CalveLix.Shared.Logging
{
    
    public enum LogLevel
    {
        Trace,
        Debug,
        Warn,
        Info,
        Error,
        Fatal,
        None,
        Off,
    }
}
