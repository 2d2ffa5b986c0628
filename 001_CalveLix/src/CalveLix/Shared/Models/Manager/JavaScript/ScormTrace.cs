/*
 * Ties a raw SCORM trace to an authorization, course and notification, and parses it in two steps.
 * Trace is JSON whose suspend_data string is itself JSON holding the result fields.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace CalveLix.Shared.Models.Manager.JavaScript
{
    public class ScormTrace
    {
        public Guid Authorization { get; set; }
        public int CourseId { get; set; }
        public Guid NotificationId { get; set; }
        public string Trace { get; set; }
        public List<string> SuccessCheckString { get; set; }

        [JsonIgnore]
        public ScormResultBase ScormResultBase
        {
            get
            {
                if (Trace != string.Empty && Trace != null)
                {
                    // Parses again on every access, so each read returns a new object.
                    return JsonConvert.DeserializeObject<ScormResultBase>(Trace);
                }


                return null;
            }
        }

        [JsonIgnore]
        public ScormResult ScormResult
        {
            get
            {
                // Needs suspend_data to be present. When it is, the string is read as JSON for the
                // result fields, and ScormResultBase is parsed a second time for that call.
                if (Trace != string.Empty && Trace != null && ScormResultBase?.Result != null)
                {
                    return JsonConvert.DeserializeObject<ScormResult>(ScormResultBase.Result);
                }

                return null;
            }
        }
    }
}
