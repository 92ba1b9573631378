// Stand-in for LitJson (JsonMapper, JsonData): the members the game calls, handed on to System.Text.Json.
using System.Collections.Generic;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace LitJson
{
    public static class JsonMapper
    {
        public static JsonData ToObject(string json) => new JsonData(JsonNode.Parse(json));
        public static string ToJson(object obj) => JsonSerializer.Serialize(obj);
    }

    public class JsonData
    {
        readonly JsonNode node;
        internal JsonData(JsonNode node) => this.node = node;

        /// <summary>
        /// A missing key gives a JsonData wrapping null in this stub, whereas LitJson throws
        /// KeyNotFoundException.
        /// </summary>
        public JsonData this[string key] => new JsonData(node.AsObject()[key]);
        public ICollection<string> Keys => ((IDictionary<string, JsonNode>)node.AsObject()).Keys;
        public override string ToString() => node?.ToString() ?? "";

        public static explicit operator string(JsonData data) => (string)data.node;
        public static explicit operator int(JsonData data) => (int)data.node;
    }
}
