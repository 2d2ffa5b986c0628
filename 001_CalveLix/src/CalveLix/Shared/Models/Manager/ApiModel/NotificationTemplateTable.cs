/*
 * Maps the notification template table with a base class for the key and last-update time, plus a
 * subclass for the template columns. The time is held as a JSON string and exposed as a
 * non-nullable DateTime.
 */
using System;
using CalveLix.Shared.Data.Base;
using Newtonsoft.Json;

namespace CalveLix.Shared.Models.Manager.ApiModel
{
	[Table(TABLENAME)]
	public class NotificationTemplatePrimaryDataTable
	{
		protected const string TABLENAME = "sys_NotificationTemplate";

		[PrimaryKey] public int NotificationTemplateID { get; set; }
		
		private DateTime _lastUpdateDateTime;
		
		[JsonIgnore]
		public DateTime LastUpdateDateTime
		{
			get
			{
				// Re-parses the string on every read. While LastUpdateDateTimeApi is null this
				// throws, because DateTime.Parse rejects null.
				_lastUpdateDateTime = DateTime.Parse(LastUpdateDateTimeApi);
				return _lastUpdateDateTime;
			}
			set
			{
				_lastUpdateDateTime = value;
				// Sets both values at once, using a millisecond-precision format.
				LastUpdateDateTimeApi = value.ToString("yyyy-MM-ddTHH:mm:ss.fff");
			}
		}

		[Ignore] [JsonProperty(PropertyName = "LastUpdateDateTime")] public string LastUpdateDateTimeApi { get; set; }
	}

	[Table(TABLENAME)]
	public class NotificationTemplateTable : NotificationTemplatePrimaryDataTable
	{
		public string TemplateName { get; set; }
		public string Body { get; set; }
		public DateTime CreatedDateTime { get; set; }
	}
}
