/*
 * Appends rows to the local TaskTrace table recording what happened to a task, as an action word
 * plus an optional file name. Every exception is caught, so tracing never interrupts the caller.
 */
using CalveLix.Data;
using System;

namespace CalveLix.Shared
{
    public static class TaskTrace
    {
        private const string TABLENAME = "TaskTrace";
        public enum EnumDBAction
        {
            Create,
            Update,
            Complete,
            NoAccess,
            Delete,
            Trace
        }

        /// <summary>
        /// Maps each action to its stored text, and Trace carries its own label, which is followed
        /// by the file name.
        /// </summary>
        private static string Action(EnumDBAction enumDBAction)
        {
            switch (enumDBAction)
            {
                case EnumDBAction.Create:
                    return "Create";
                case EnumDBAction.Update:
                    return "Update";
                case EnumDBAction.Complete:
                    return "Complete";
                case EnumDBAction.Delete:
                    return "Delete";
                case EnumDBAction.NoAccess:
                    return "NoAccess";
                case EnumDBAction.Trace:
                    return "Trace_FileName: ";
                default:
                    return string.Empty;
            }
        }
        public static void InsertTrace(int taskid, EnumDBAction enumDBAction, string filename = null)
        {
            try
            {
                // Task 7 with Complete stores Complete, while Trace with a.jpg stores
                // Trace_FileName: _a.jpg) with any quotes in the name doubled.
                string query = $"INSERT INTO {TABLENAME} (TaskID, Action) VALUES ({taskid}, '{Action(enumDBAction)}{(filename.IsNullOrEmpty() ? string.Empty : "_" + filename.Replace("'", "''") + ")")}');";
                DataService.ExecuteNonQuery(query);
            }
            catch (Exception ex)
            {
            }
        }
    }
}
