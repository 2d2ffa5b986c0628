/*
 * Reads and writes site-item notes in the local Entity_Note table through DataService, with string
 * ids quoted and their single quotes doubled. Before any write, each Notes object is converted to
 * EntityNote, the type handed to the data service.
 */
using CalveLix.Models;
using CalveLix.Shared;
using CalveLix.Shared.Models;
using System.Collections.Generic;

namespace CalveLix.Data
{
    public static class NotesData
    {
        public static List<Notes> GetAllNotes(string entityId)
        {
            // Doubling quotes keeps an id such as O'Neil inside the SQL literal, and a null id
            // adds nothing, giving entityid = ''.
            var notes = DataService.ExecuteQuery<Notes>("SELECT * FROM Entity_Note WHERE entityid = '"
                + entityId?.Replace("'", "''")
                + "' ORDER BY timestamp DESC; ");

            // Never returns null, so callers can iterate the result directly.
            return notes ?? new List<Notes>();
        }

        public static void InsertNote(Notes note)
        {
            DataService.ExecuteInsert((EntityNote)note);
        }

        public static void UpdateNote(Notes note)
        {
            DataService.ExecuteUpdate((EntityNote)note);
        }
        public static void DeleteNote(Notes note)
        {
            DataService.ExecuteDelete((EntityNote)note);
        }

        public static int NotesCount(int EntityID)
        {
            return DataService.ExecuteScalar<int>($"SELECT COUNT(*) AS COUNT FROM Entity_Note WHERE EntityID = '{EntityID}'");
        }
    }
}
