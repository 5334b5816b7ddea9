// Stand-in for SimpleJSON: a plain stand-in over System.Text.Json with the read side only.
using System.Collections.Generic;
using System.Globalization;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        /// <summary>
        /// Text that is not JSON gives a string node holding the text.
        /// </summary>
        public static JSONNode Parse(string aJSON)
        {
            try
            {
                return new JSONNode(JsonSerializer.Deserialize<JsonElement>(aJSON));
            }
            catch (JsonException)
            {
                return new JSONNode(JsonSerializer.SerializeToElement(aJSON));
            }
        }
    }

    /// <summary>
    /// A missing key or a JSON null gives a node equal to null, with Value "" and AsInt 0.
    /// </summary>
    public class JSONNode
    {
        internal readonly JsonElement? e;

        internal JSONNode(JsonElement? e)
        {
            this.e = e;
        }

        private bool IsNull => e == null || e.Value.ValueKind == JsonValueKind.Null;

        public JSONNode this[string key]
            => e?.ValueKind == JsonValueKind.Object && e.Value.TryGetProperty(key, out JsonElement v) ? new JSONNode(v) : new JSONNode(null);

        public string Value => e?.ValueKind switch
        {
            JsonValueKind.String => e.Value.GetString(),
            JsonValueKind.Number or JsonValueKind.True or JsonValueKind.False => e.Value.GetRawText(),
            _ => "",
        };

        public int AsInt => double.TryParse(Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;

        /// <summary>
        /// A missing node reads as an empty array; a node of another kind gives null.
        /// </summary>
        public JSONArray AsArray => e == null || e.Value.ValueKind == JsonValueKind.Array ? new JSONArray(e) : null;

        public static bool operator ==(JSONNode a, object b) => b is null ? a is null || a.IsNull : ReferenceEquals(a, b);
        public static bool operator !=(JSONNode a, object b) => !(a == b);
        public override bool Equals(object obj) => this == obj;
        public override int GetHashCode() => base.GetHashCode();
    }

    public class JSONArray : JSONNode
    {
        internal JSONArray(JsonElement? e) : base(e)
        {
        }

        public IEnumerator<JSONNode> GetEnumerator()
        {
            if (e == null) yield break;
            foreach (JsonElement item in e.Value.EnumerateArray()) yield return new JSONNode(item);
        }
    }
}
