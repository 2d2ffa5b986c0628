/*
 * Gives a notification display-ready text, such as a formatted creation time and a relative age
 * like "3 hrs". It decodes optional key-value data from JSON strings. CreatedDatetime is kept as a
 * string and parsed on each read, so a value DateTime.Parse cannot read throws there. The
 * constructor fills two lookup tables per instance, one mapping notification types to names and
 * one mapping web apps to bracketed URL placeholders.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;

namespace CalveLix.Shared.Models.Manager
{
    public class Notification
    {
        /// <summary>
        /// Each instance builds its own dictionaries, and the setters can replace them.
        /// </summary>
        public Notification()
		{
            NotificationTypes = new Dictionary<NotificationType, string>
			{
				{ NotificationType.Course, "Course" },
				{ NotificationType.Qualification, "Qualification" },
				{ NotificationType.Report, "Report" },
				{ NotificationType.Alert, "Alert" },
				{ NotificationType.Html, "Html" },
				{ NotificationType.Html_Source, "Html_Source" }
			};

            // The values are placeholder tokens, not real addresses.
            WebAppsTypes = new Dictionary<WebApps, string>
			{
				{ WebApps.Api, "[URL_Api]" },
				{ WebApps.Manager, "[URL_Manager]" },
				{ WebApps.Elearning, "[URL_Elearning]" },
				{ WebApps.FileViewer, "[URL_FileViewer]" },
				{ WebApps.Lims, "[URL_Lims]" },
			};
		}

        public Guid NotificationId { get; set; }
        public Guid NotificationGroupId { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Tag { get; set; }
        public string CreatedDatetime { get; set; }
        public string DisplayCreatedDatetime
        {
            get
            {
                if (CreatedDatetime == null) return string.Empty;
                // Shows a day-first date with a 24-hour time.
                return DateTime.Parse(CreatedDatetime).ToString("dd/MM/yyyy HH:mm");
            }
        }
        public string RemainingTime
        {
            get
            {
                if (CreatedDatetime == null) return string.Empty;
                // The age is taken as now minus the creation time, and Math.Abs makes the
                // thresholds below work for a creation time in the future too.
                var ts = new TimeSpan(DateTime.Now.Ticks - DateTime.Parse(CreatedDatetime).Ticks);
                double delta = Math.Abs(ts.TotalSeconds);

                const int SECOND = 1;
                const int MINUTE = 60;
                const int HOUR = 60 * MINUTE;
                const int DAY = 24 * HOUR;
                const int MONTH = 30 * DAY;

                // Bands are tested in rising order, and the first match wins. For example, 3 hours
                // 20 minutes gives delta 12000, which is under 24 hours, so the result is "3 hrs"
                // from ts.Hours.
                if (delta < 1 * MINUTE)
                    return ts.Seconds.ToString() + " secs";

                if (delta < 2 * MINUTE)
                    return "a min";

                if (delta < 45 * MINUTE)
                    return ts.Minutes.ToString() + " mins";

                if (delta < 90 * MINUTE)
                    return "an hr";

                if (delta < 24 * HOUR)
                    return ts.Hours.ToString() + " hrs";

                if (delta < 48 * HOUR)
                    return "yesterday";

                if (delta < 30 * DAY)
                    return ts.Days.ToString() + " days";

                // Months are taken as 30-day blocks. For example, 100 days gives 100 / 30 = 3, so
                // "3 months". Ages of 360 days or more match no band and return an empty string.
                if (delta < 12 * MONTH)
                    return (ts.Days / 30).ToString() + " months";

                return string.Empty;
            }
        }
        public NotificationType NotificationTypeId { get; set; }
        public NotificationType AdditionalNotificationTypeId { get; set; }
        public string JsonAdditionalKeyValuePairs { get; set; }
        public string AdditionalData { get; set; }

        private IDictionary<string, string> _additionalKeyValuePairs;

        [JsonIgnore]
        public IDictionary<string, string> AdditionalKeyValuePairs
        {
            get
            {
                // Once a dictionary has been parsed or set it is cached, so later changes to
                // JsonAdditionalKeyValuePairs are not seen. A null or empty JSON string returns
                // null and caches nothing.
                if (_additionalKeyValuePairs != null)
                {
                    return _additionalKeyValuePairs;
                }
                if (JsonAdditionalKeyValuePairs != null && JsonAdditionalKeyValuePairs != string.Empty)
                {
                    // Deserializes the JSON string into a string-to-string dictionary.
                    _additionalKeyValuePairs = JsonConvert.DeserializeObject<IDictionary<string, string>>(JsonAdditionalKeyValuePairs);
                    return _additionalKeyValuePairs;
                }

                return null;
            }
            set
            {
                _additionalKeyValuePairs = value;
            }
        }

        [JsonIgnore]
        public IDictionary<string, string> AdditionalDataKeyValuePairs
        {
            get
            {
                // Not cached, so every read deserializes AdditionalData again. Null or empty data
                // gives null.
                if (AdditionalData != null && AdditionalData != string.Empty)
                {
                    return JsonConvert.DeserializeObject<IDictionary<string, string>>(AdditionalData);
                }
                return null;
            }
        }
        public Dictionary<NotificationType, string> NotificationTypes { get; set; }
        public Dictionary<WebApps, string> WebAppsTypes { get; set; }
    }
}
