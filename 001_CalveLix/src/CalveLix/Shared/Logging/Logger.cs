/*
 * Appends leveled diagnostic entries to a rolling log file under AppSettings.LogFileDir, and
 * writes one-off files for individual tasks. Each public Log method checks a precomputed flag,
 * then hands a formatted message to MessageLogger. MessageLogger calls CreateLogFileIfNeeded
 * before appending. That method relies on CheckSize, which may point AppSettings.LogFilePath at a
 * new dated file once the current one reaches the size cap, so the path is mutable state shared by
 * these methods and AppSettings. Every new file starts with a header of device, version and
 * environment, plus the user when one is signed in.
 */
using System;
using System.IO;
using System.Text;

namespace CalveLix.Shared.Logging
{
    public static class Logger
    {

        const string DATA_NULL = "NULL";
        const string FORMAT_DATEFILE = "yyyyMMdd";
        const string FORMAT_EXCEPTION = "{0} {1}";
        /// <summary>
        /// Size cap in whole kilobytes: CheckSize rotates once the file reaches 250 KB, which is
        /// 256,000 bytes.
        /// </summary>
        const int COUNT_MAXLOGFILESIZE = 250;

        /// <summary>
        /// Backing field for LogLevel; SetLogLevels reads it to fill the Is...Allowed flags.
        /// </summary>
        static LogLevel _loggingLevel;

        static bool IsFatalLogAllowed;
        static bool IsErrorLogAllowed;
        static bool IsWarnLogAllowed;
        static bool IsInfoLogAllowed;
        static bool IsDebugLogAllowed;
        static bool IsTraceLogAllowed;

        /// <summary>
        /// The flags are computed here once, from whatever _loggingLevel holds when the type is
        /// first used.
        /// </summary>
        static Logger()
        {
            SetLogLevels();
        }

        /// <summary>
        /// Each flag is true when the current level is in that flag's listed set. LogLevel.Trace
        /// enables only the Trace flag and is not in any other flag's set.
        /// </summary>
        private static void SetLogLevels()
        {
            IsFatalLogAllowed = _loggingLevel == LogLevel.Off ||
                _loggingLevel == LogLevel.Debug ||
                _loggingLevel == LogLevel.Warn ||
                _loggingLevel == LogLevel.Info ||
                _loggingLevel == LogLevel.Error ||
                _loggingLevel == LogLevel.Fatal;
            IsErrorLogAllowed = _loggingLevel == LogLevel.Off ||
                _loggingLevel == LogLevel.Debug ||
                _loggingLevel == LogLevel.Warn ||
                _loggingLevel == LogLevel.Info ||
                _loggingLevel == LogLevel.Error;
            IsInfoLogAllowed = _loggingLevel == LogLevel.Off ||
                _loggingLevel == LogLevel.Debug ||
                _loggingLevel == LogLevel.Warn ||
                _loggingLevel == LogLevel.Info;
            IsWarnLogAllowed = _loggingLevel == LogLevel.Off ||
                _loggingLevel == LogLevel.Debug ||
                _loggingLevel == LogLevel.Warn;
            IsDebugLogAllowed = _loggingLevel == LogLevel.Off || _loggingLevel == LogLevel.Debug;
            IsTraceLogAllowed = _loggingLevel == LogLevel.Trace;
        }

        /// <summary>
        /// Assigning stores the value in _loggingLevel and recomputes the flags.
        /// </summary>
        public static LogLevel LogLevel { get => _loggingLevel; set { _loggingLevel = value; SetLogLevels(); } }
        public static void LogError(string className, string methodName, string message, params object[] args)
        {
            if (!IsErrorLogAllowed)
                return;

            MessageLogger(LogLevel.Error, className, methodName, GetMessage(message, args), null);
        }

        public static void LogDebug(string className, string methodName, string message, params object[] args)
        {
            if (!IsDebugLogAllowed)
                return;

            MessageLogger(LogLevel.Debug, className, methodName, GetMessage(message, args), null);
        }

        public static void LogTrace(string className, string methodName, string message, params object[] args)
        {
            if (!IsTraceLogAllowed)
                return;

            MessageLogger(LogLevel.Trace, className, methodName, GetMessage(message, args), null);
        }

        public static void LogInfo(string className, string methodName, string message, params object[] args)
        {
            if (!IsInfoLogAllowed)
                return;

            MessageLogger(LogLevel.Info, className, methodName, GetMessage(message, args), null);
        }

        /// <summary>
        /// ex must be non-null, because ex.Message is read outside any try block. The entry is
        /// gated by the Error flag and written with level Error.
        /// </summary>
        public static void LogException(string className, string methodName, string message, Exception ex, string sTrace, bool isSync = true, bool isHandled = false)
        {
            if (!IsErrorLogAllowed)
                return;

            // FORMAT_EXCEPTION joins the message and the exception text with a space, so "Sync
            // failed" and "Timeout" become "Sync failed Timeout".
            MessageLogger(LogLevel.Error, className, methodName, string.Format(FORMAT_EXCEPTION, message, ex.Message), sTrace, isSync, isHandled);
        }

        /// <summary>
        /// Appends each argument as ", Arg n:value" and writes NULL for null entries; with no args
        /// the message comes back unchanged.
        /// </summary>
        private static string GetMessage(string message, params object[] args)
        {
            if (args == null || args.Length == 0)
                return message;

            // A lone argument is labelled 1, so "Saved" with "x" gives "Saved, Arg 1:x".
            if (args.Length == 1)
                return message + ", Arg 1:" + (args[0] == null ? DATA_NULL : args[0].ToString());

            var strBuilder = new StringBuilder(message);

            // With several arguments numbering starts at 0, so "Saved" with "a" and null gives
            // "Saved, Arg 0:a, Arg 1:NULL".
            for (int i = 0; i < args.Length; i++)
                strBuilder.Append(string.Format(", Arg {0}:{1}", i, args[i] == null ? DATA_NULL : args[i].ToString()));

            return strBuilder.ToString();
        }

        /// <summary>
        /// Writes one JSON payload to its own file, named by date and taskID, and returns that
        /// file's path. If anything throws it returns a fixed error text instead, so callers cannot
        /// assume the result is a path.
        /// </summary>
        public static string MessageTaskLogger(LogLevel level, string className, string method, int taskID, string json)
        {
            try
            {
                if (!Directory.Exists(AppSettings.LogFileDir))
                    Directory.CreateDirectory(AppSettings.LogFileDir);

                string DateString = DateTime.Now.ToString(FORMAT_DATEFILE) + "_" + taskID;
                // The count of files that already start with the date_taskID prefix becomes the
                // next suffix: with two existing matches the new file ends in _2.log.
                int fileCount = Directory.GetFiles(AppSettings.LogFileDir, DateString + "*").Length;

                string logFilePath = Path.Combine(AppSettings.LogFileDir, DateString + "_" + fileCount + ".log");

                // File.Create makes or truncates the file and is disposed at once, so the header
                // can then be appended by path.
                using (File.Create(logFilePath))
                { }

                File.AppendAllText(logFilePath, string.Format("Device Name: {0}{1}App Version: {2}{1}Environment: {3}{1}",
                    AppSettings.AppSpecificConfig.DeviceName, System.Environment.NewLine, AppSettings.AppSpecificConfig.AppVersion,
                    AppSettings.AppSpecificConfig.EnvName));
                if (AppSettings.LocalUser != null)
                {
                    var username = string.Format("Logged in User: {0}{1}{1}", AppSettings.LocalUser.FullName, System.Environment.NewLine);;
                    // The file holds only the header just written, so the Contains check looks at
                    // that header alone.
                    var fileContent = File.ReadAllText(logFilePath);

                    if (!fileContent.Contains(username)) {
                        File.AppendAllText(logFilePath, username + System.Environment.NewLine);
                    }
                }

                using (StreamWriter txtWriter = new StreamWriter(logFilePath, true))
                {
                    txtWriter.WriteLine("Log Level: {0}{1}", level, System.Environment.NewLine);
                    txtWriter.WriteLine("Date: {0}{1}", DateTime.Now.ToString(), System.Environment.NewLine);
                    txtWriter.WriteLine("Class: {0}{1}", className, System.Environment.NewLine);
                    txtWriter.WriteLine("Method: {0}{1}", method, System.Environment.NewLine);
                    txtWriter.WriteLine("Json: {0}{1}", json, System.Environment.NewLine);
                    txtWriter.Close();
                }
                return logFilePath;
            }
            catch (Exception)
            {
                return "Error While Creating Log on [MessageTaskLogger]";
            }
        }

        /// <summary>
        /// Writes one entry to AppSettings.LogFilePath. Every exception is swallowed, so a logging
        /// failure never reaches the caller.
        /// </summary>
        private static void MessageLogger(LogLevel level, string className, string method, string message, string sTrace, bool isSync = true, bool isHandled = false)
        {
            try
            {
                // Must run first, because it may change AppSettings.LogFilePath, which the writer
                // below then opens in append mode.
                CreateLogFileIfNeeded();

                using (StreamWriter txtWriter = new StreamWriter(AppSettings.LogFilePath, true))
                {
                    txtWriter.WriteLine("Log Level: {0}{1}", level, System.Environment.NewLine);
                    // isHandled takes precedence; the unhandled marker appears only when the entry
                    // is neither handled nor sync.
                    if (isHandled)
                    {
                        txtWriter.WriteLine("Handled Exception {0}", System.Environment.NewLine);
                    }
                    else if (!isSync)

                    {
                        txtWriter.WriteLine("Unhandled Exception {0}", System.Environment.NewLine);
                    }
                    txtWriter.WriteLine("Date: {0}{1}", DateTime.Now.ToString(), System.Environment.NewLine);
                    txtWriter.WriteLine("Message: {0}{1}", message, System.Environment.NewLine);
                    if (sTrace != null)
                    {
                        txtWriter.WriteLine("Stack Trace: {0}{1}", sTrace, System.Environment.NewLine);
                    }
                    // The class and method lines are left out only when isHandled and isSync are
                    // both false.
                    if (isHandled | isSync)
                    {
                        txtWriter.WriteLine("Class: {0}{1}", className, System.Environment.NewLine);
                        txtWriter.WriteLine("Method: {0}{1}", method, System.Environment.NewLine);
                    }
                    txtWriter.Close();
                }
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Creates the log file with its header in two cases: when the file is missing, or when
        /// CheckSize returns false after rotating to a path that does not exist yet.
        /// </summary>
        private static void CreateLogFileIfNeeded()
        {
            // The short-circuit order matters: CheckSize reads the file length, so it runs only
            // after the file is known to exist.
            if (!File.Exists(AppSettings.LogFilePath) || !CheckSize())
            {
                if (!Directory.Exists(AppSettings.LogFileDir))
                    Directory.CreateDirectory(AppSettings.LogFileDir);

                using (File.Create(AppSettings.LogFilePath))
                { }

                File.AppendAllText(AppSettings.LogFilePath, string.Format("Device Name: {0}{1}App Version: {2}{1}Environment: {3}{1}",
                    AppSettings.AppSpecificConfig.DeviceName, System.Environment.NewLine, AppSettings.AppSpecificConfig.AppVersion, AppSettings.AppSpecificConfig.EnvName));
                
                if (AppSettings.LocalUser != null)
                {
                    var username = string.Format("Logged in User: {0}{1}{1}", AppSettings.LocalUser.FullName, System.Environment.NewLine);
                    var fileContent = File.ReadAllText(AppSettings.LogFilePath);

                    if (!fileContent.Contains(username)) {
                        File.AppendAllText(AppSettings.LogFilePath, username + System.Environment.NewLine);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true to keep writing to the current file. Once the file reaches the cap, it
        /// points AppSettings.LogFilePath at a new name and returns whether that file already
        /// exists.
        /// </summary>
        private static bool CheckSize()
        {
            FileInfo info = new FileInfo(AppSettings.LogFilePath);
            long lFileSize = info.Length;
            // The long length is cast to int before dividing, giving whole kilobytes, so 300,000
            // bytes becomes 292.
            int fileSizeKb = (int)lFileSize / 1024;
            if (fileSizeKb >= COUNT_MAXLOGFILESIZE)
            {
                string DateString = DateTime.Now.ToString(FORMAT_DATEFILE);
                int fileCount = Directory.GetFiles(AppSettings.LogFileDir, DateString + "*").Length;

                // The suffix is the count of files starting with today's date, so with three such
                // files the new name ends in _3.log.
                AppSettings.LogFilePath = Path.Combine(AppSettings.LogFileDir, DateString + "_" + fileCount + ".log");
            }
            else
            {
                return true;
            }
            return File.Exists(AppSettings.LogFilePath) ? true : false;
        }
    }
}
