// Stand-in for the SimpleJSON plug-in: a JSON array.

using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    /// <summary>
    /// A JSON array.
    /// </summary>
    public class JSONArray : JSONNode
    {
        private readonly List<JSONNode> _items = new List<JSONNode>();

        /// <summary>The element at that index; a node equal to null when the index is outside the array.</summary>
        public override JSONNode this[int index]
        {
            get { return index >= 0 && index < _items.Count ? _items[index] : new JSONMissing(null, null); }
        }

        public override int Count
        {
            get { return _items.Count; }
        }

        /// <summary>Appends the node.</summary>
        public void Add(JSONNode node)
        {
            _items.Add(node ?? new JSONMissing(null, null));
        }

        public override IEnumerator<JSONNode> GetEnumerator()
        {
            return _items.GetEnumerator();
        }

        internal override JToken ToToken()
        {
            JArray array = new JArray();
            foreach (JSONNode item in _items)
            {
                array.Add(item.ToToken());
            }
            return array;
        }
    }
}
