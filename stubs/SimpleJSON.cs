// Stand-in for the SimpleJSON library (no registry serves it): only the members the project calls; parsing is System.Text.Json's.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        // Throws JsonException on malformed text; comments and trailing commas are allowed.
        public static JSONNode Parse(string text)
        {
            var options = new JsonDocumentOptions { AllowTrailingCommas = true, CommentHandling = JsonCommentHandling.Skip };
            using (JsonDocument doc = JsonDocument.Parse(text, options))
            {
                return JSONNode.From(doc.RootElement);
            }
        }
    }

    // A value: strings read as themselves, numbers/bools/null as their raw text, arrays and missing keys as "".
    public class JSONNode
    {
        readonly string value;

        internal JSONNode(string value) => this.value = value;

        // A missing key, or indexing a non-object, reads as "" (never null).
        public virtual JSONNode this[string key] => new JSONNode("");

        public virtual JSONClass AsObject => null;

        public static implicit operator string(JSONNode node) => node?.value;

        internal static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.Object:
                    var obj = new JSONClass();
                    foreach (JsonProperty p in e.EnumerateObject())
                    {
                        obj.Set(p.Name, From(p.Value));
                    }
                    return obj;
                case JsonValueKind.String:
                    return new JSONNode(e.GetString());
                case JsonValueKind.Array:
                    return new JSONNode("");
                default:
                    return new JSONNode(e.GetRawText());
            }
        }
    }

    // An object: enumerates its members in document order (a repeated key keeps its first place, last value).
    public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();
        readonly Dictionary<string, int> index = new Dictionary<string, int>();

        internal JSONClass() : base("")
        {
        }

        public override JSONNode this[string key] =>
            key != null && index.TryGetValue(key, out int i) ? members[i].Value : new JSONNode("");

        public override JSONClass AsObject => this;

        internal void Set(string key, JSONNode node)
        {
            var pair = new KeyValuePair<string, JSONNode>(key, node);
            if (index.TryGetValue(key, out int i))
            {
                members[i] = pair;
            }
            else
            {
                index[key] = members.Count;
                members.Add(pair);
            }
        }

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() => members.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
