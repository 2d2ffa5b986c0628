/*
 * One selectable answer choice in a ResponseItem, with text, value, RAG result and recommendation.
 */
using Newtonsoft.Json;

namespace CalveLix.Shared.Models
{
    public class Option
    {
        [JsonProperty("RAGResult")]
        public string RAGResult { get; set; }

        [JsonProperty("Text")]
        public string Text { get; set; }

        [JsonProperty("Value")]
        public string Value { get; set; }

        [JsonProperty("Recommendation")]
        public string Recommendation { get; set; }

        /// <summary>
        /// Returns Text, so string display of an Option shows it, or null when unset.
        /// </summary>
        public override string ToString()
        {
            return Text;
        }
    }
}
