/*
 * Maps the notification content table. A base class holds the key and last-update time, and a
 * subclass adds the content columns, with both bound to the same table name. The last-update time
 * is stored as a string for JSON and exposed as a nullable DateTime.
 */
using System;
using CalveLix.Shared.Data.Base;
using Newtonsoft.Json;

namespace CalveLix.Shared.Models.Manager.ApiModel
{
	[Table(TABLENAME)]
	public class NotificationContentPrimaryDataTable
	{
		protected const string TABLENAME = "sys_NotificationContent";

		[PrimaryKey] public int NotificationContentID { get; set; }

		private DateTime? _lastUpdateDateTime;
		
		[JsonIgnore]
		public DateTime? LastUpdateDateTime
		{
			get
			{
				// Every read re-parses LastUpdateDateTimeApi, so the string is the real source of
				// the value and the field only holds the latest result. A null string gives null.
				_lastUpdateDateTime = LastUpdateDateTimeApi == null ? (DateTime?)null : DateTime.Parse(LastUpdateDateTimeApi);
				return _lastUpdateDateTime;
			}
			set
			{
				_lastUpdateDateTime = value;
				// Writes a fixed format to millisecond precision, so a set followed by a read
				// gives back the same instant.
				LastUpdateDateTimeApi = value?.ToString("yyyy-MM-ddTHH:mm:ss.fff");
			}
		}

		/// <summary>
		/// Excluded from the table and serialized under the name LastUpdateDateTime in place of the
		/// DateTime property.
		/// </summary>
		[Ignore] [JsonProperty(PropertyName = "LastUpdateDateTime")] public string LastUpdateDateTimeApi { get; set; }
	}

	[Table(TABLENAME)]
	public class NotificationContentTable : NotificationContentPrimaryDataTable
	{
		public string ContentName { get; set; }
		public string Body { get; set; }
		public bool HasAdditionalData { get; set; }
		public int NotificationTemplateID { get; set; }
		public DateTime CreatedDateTime { get; set; }
	}
}
