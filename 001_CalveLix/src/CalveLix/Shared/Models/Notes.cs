/*
 * Stores a note against a task and entity locally and serialises it to JSON for upload. NoteID
 * auto-increments locally and TaskID stays local, so neither appears in the JSON. Null strings are
 * omitted, but Timestamp is a non-nullable DateTime, so it is always written.
 */
using System;

using Newtonsoft.Json;
using CalveLix.Shared.Data.Base;

namespace CalveLix.Shared.Models
{
    /// <summary>
    /// Notes.
    /// </summary>
    public class Notes
    {
        /// <summary>
        /// Id of the note.
        /// </summary>
        [PrimaryKey, AutoIncrement, JsonIgnore]
        public int NoteID { get; set; }

        /// <summary>
        /// Section from which the note is saved.
        /// </summary>
        [JsonProperty("FullFileName", NullValueHandling = NullValueHandling.Ignore)]
        public string FullFileName { get; set; }

        /// <summary>
        /// The text of the note.
        /// </summary>
        [JsonProperty("Note", NullValueHandling = NullValueHandling.Ignore)]
        public string Note { get; set; }

        /// <summary>
        /// Id of the entity in context.
        /// </summary>
        [JsonProperty("EntityID", NullValueHandling = NullValueHandling.Ignore)]
        public string EntityID { get; set; }

        /// <summary>
        /// Saves the time-stamp at which the note is saved.
        /// </summary>
        [JsonProperty("Timestamp", NullValueHandling = NullValueHandling.Ignore)]
        public DateTime Timestamp { get; set; }

        /// <summary>
        /// The records id of the asset being viewed in the app
        /// </summary>
        [JsonIgnore]
        public int TaskID { get; set; }

        /// <summary>
        /// Lets a Notes be used wherever an EntityNote is expected; a null note converts to null
        /// rather than throwing, and FullFileName is not carried across.
        /// </summary>
        public static implicit operator CalveLix.Models.EntityNote(Notes note)
        {
            if (note == null)
                return null;

            return new CalveLix.Models.EntityNote
            {
                EntityID = note.EntityID,
                Note = note.Note,
                NoteID = note.NoteID,
                Timestamp = note.Timestamp,
                TaskID = note.TaskID
            };
        }
    }
}
