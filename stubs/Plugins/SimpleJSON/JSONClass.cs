// Stand-in for the SimpleJSON plug-in: a JSON object.

using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    /// <summary>
    /// A JSON object: keys in the order they were first set.
    /// </summary>
    public class JSONClass : JSONNode
    {
        private readonly List<string> _keys = new List<string>();
        private readonly Dictionary<string, JSONNode> _children = new Dictionary<string, JSONNode>();

        /// <summary>The child under that key (a node equal to null when there is none); setting adds or replaces it.</summary>
        public override JSONNode this[string key]
        {
            get { return _children.TryGetValue(key, out JSONNode node) ? node : new JSONMissing(this, key); }
            set
            {
                if (!_children.ContainsKey(key))
                {
                    _keys.Add(key);
                }
                _children[key] = value ?? new JSONMissing(this, key);
            }
        }

        public override int Count
        {
            get { return _children.Count; }
        }

        /// <summary>Sets the child under that key.</summary>
        public override void Add(string key, JSONNode node)
        {
            this[key] = node;
        }

        internal override JToken ToToken()
        {
            JObject obj = new JObject();
            foreach (string key in _keys)
            {
                obj[key] = _children[key].ToToken();
            }
            return obj;
        }
    }
}
