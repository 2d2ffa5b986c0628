/*
 * Holds course progress fields read from a JSON object whose keys start with an underscore, so
 * each property maps to its key through JsonProperty. Values come in as typed by the JSON and are
 * not checked or converted further here.
 */
using Newtonsoft.Json;

namespace CalveLix.Shared.Models.Manager.JavaScript
{
    public class ScormResult
    {
        /// <summary>
        /// Progress is kept as a string, not a number.
        /// </summary>
        [JsonProperty(PropertyName = "_progress")]
        public string Progress { get; set; }

        [JsonProperty(PropertyName = "_isComplete")]
        public bool IsComplete { get; set; }

        [JsonProperty(PropertyName = "_status")]
        public string Status { get; set; }

        /// <summary>
        /// SessionTime is an integer, and its unit is not given here.
        /// </summary>
        [JsonProperty(PropertyName = "_sessionTime")]
        public int SessionTime { get; set; }

        [JsonProperty(PropertyName = "_state")]
        public string State { get; set; }

        [JsonProperty(PropertyName = "_isPassed")]
        public bool IsPassed { get; set; }

        [JsonProperty(PropertyName = "_assessmentAttemptsTaken")]
        public int AssessmentAttemptsTaken { get; set; }

        [JsonProperty(PropertyName = "_score")]
        public int Score { get; set; }

        [JsonProperty(PropertyName = "_isAssessmentComplete")]
        public bool IsAssessmentComplete { get; set; }

        [JsonProperty(PropertyName = "_assessmentCompletedQuestionsCount")]
        public int AssessmentCompletedQuestionsCount { get; set; }

        [JsonProperty(PropertyName = "_assessmentCorrectQuestionsCount")]
        public int AssessmentCorrectQuestionsCount { get; set; }

        /// <summary>
        /// Holds the ID of the last completed component, as a string.
        /// </summary>
        [JsonProperty(PropertyName = "_lastCompletedComponentId")]
        public string LastCompletedComponentId { get; set; }
    }
}
