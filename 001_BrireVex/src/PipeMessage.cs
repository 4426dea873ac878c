using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace BrireVex
{
    /// <summary>
    /// Represents a JSON message.
    /// Can be an Action (programmatic command) or an Event.
    /// </summary>
    internal class PipeMessage
    {
        /// <summary>
        /// Action type for programmatic commands.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Action { get; set; }

        /// <summary>
        /// Event type.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public string Event { get; set; }

        /// <summary>
        /// Payload data for the action or event.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore)]
        public JObject Data { get; set; }

        /// <summary>
        /// Creates a programmatic action message.
        /// </summary>
        public static PipeMessage CreateAction(string action, object data = null)
        {
            PipeMessage msg = new PipeMessage();
            msg.Action = action;
            if (data != null)
            {
                // A JObject passed in is used as is; any other object is serialized into a new
                // JObject.
                msg.Data = data as JObject ?? JObject.FromObject(data);
            }
            return msg;
        }

        /// <summary>
        /// Attempts to parse a JSON string into a PipeMessage.
        /// </summary>
        public static bool TryParse(string json, out PipeMessage message)
        {
            message = null;
            // Null, empty or whitespace input fails without reaching the parser.
            if (string.IsNullOrWhiteSpace(json))
                return false;

            try
            {
                // Malformed JSON throws and is caught below; the literal "null" yields a null
                // result, which also counts as failure.
                message = JsonConvert.DeserializeObject<PipeMessage>(json);
                return message != null;
            }
            catch
            {
                // Every exception maps to false, and message stays null.
                return false;
            }
        }
    }
}
