// Stand-in for the SimpleJSON library (no registry serves it): only the members the project calls; parsing is System.Text.Json's.
using System.Collections;
using System.Collections.Generic;
using System.Text.Json;

namespace SimpleJSON
{
    public static class JSON
    {
        public static JSONNode Parse(string text)
        {
            using (JsonDocument doc = JsonDocument.Parse(text))
            {
                return JSONNode.From(doc.RootElement);
            }
        }
    }

    // A value: strings read as themselves, other values as their raw text, missing keys as "".
    public class JSONNode
    {
        readonly string value;

        internal JSONNode(string value) => this.value = value;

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
                        obj.members.Add(new KeyValuePair<string, JSONNode>(p.Name, From(p.Value)));
                    }
                    return obj;
                case JsonValueKind.String:
                    return new JSONNode(e.GetString());
                default:
                    return new JSONNode(e.GetRawText());
            }
        }
    }

    // An object, enumerated as its members in document order.
    public class JSONClass : JSONNode, IEnumerable<KeyValuePair<string, JSONNode>>
    {
        internal readonly List<KeyValuePair<string, JSONNode>> members = new List<KeyValuePair<string, JSONNode>>();

        internal JSONClass() : base("")
        {
        }

        // A repeated key reads as its last value.
        public override JSONNode this[string key] => members.FindLast(m => m.Key == key).Value ?? base[key];

        public override JSONClass AsObject => this;

        public IEnumerator<KeyValuePair<string, JSONNode>> GetEnumerator() => members.GetEnumerator();
        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
