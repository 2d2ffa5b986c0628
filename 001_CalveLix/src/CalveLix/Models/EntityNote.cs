/*
 * Free-text note on an entity, stored under Entity_Note; EntityID is a string here, not an int.
 */
using System;
using CalveLix.Shared.Data.Base;
using Newtonsoft.Json;

namespace CalveLix.Models
{
    [Table(TABLENAME)]
    public class EntityNote
    {
        private const string TABLENAME = "Entity_Note";

        [PrimaryKey, AutoIncrement]
        public int NoteID { get; set; }

        public string EntityID { get; set; }

        public string Note { get; set; }

        public DateTime Timestamp { get; set; }

        /// <summary>
        /// TaskID stays local and is left out of JSON.
        /// </summary>
        [JsonIgnore]
        public int TaskID { get; set; }
    }
}
