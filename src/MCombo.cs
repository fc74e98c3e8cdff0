/*
 * Item shape for a JSON select list: the attributes serialize Id as "value" and the other
 * properties as "text", "jp", "qp" and "selected".
 */
using Newtonsoft.Json;

namespace BraraVik
{
    public class MCombo
    {
        [JsonProperty("value")]
        public string Id { get; set; }

        [JsonProperty("text")]
        public string Text { get; set; }

        [JsonProperty("jp")]
        public string JP { get; set; }

        [JsonProperty("qp")]
        public string QP { get; set; }

        [JsonProperty("selected")]
        public bool Selected { get; set; }
    }
}
