// Stand-in for the SimpleJSON plug-in: the node read for a key that is not there (or a JSON null).

using Newtonsoft.Json.Linq;

namespace SimpleJSON
{
    /// <summary>
    /// Nothing: == null, reads as "" / 0 / false / 0f. When it was read from an object, setting
    /// its value puts that value under its key there, and setting a key through it puts a new
    /// object there.
    /// </summary>
    internal sealed class JSONMissing : JSONNode
    {
        private readonly JSONNode _parent;
        private readonly string _key;
        private JSONClass _made;

        /// <param name="parent">The object (or missing node) it was read from; null if nothing can be set through it.</param>
        public JSONMissing(JSONNode parent, string key)
        {
            _parent = parent;
            _key = key;
        }

        public override JSONNode this[string key]
        {
            get { return _made != null ? _made[key] : new JSONMissing(this, key); }
            set { Make()[key] = value; }
        }

        /// <summary>Reads ""; setting puts the value under its key of the parent.</summary>
        public override string Value
        {
            set { Parent[_key] = value; }
        }

        public override void Add(string key, JSONNode node)
        {
            Make().Add(key, node);
        }

        internal override JToken ToToken()
        {
            return _made != null ? _made.ToToken() : JValue.CreateNull();
        }

        /// <summary>The object now standing under this key of the parent, made on first use.</summary>
        private JSONClass Make()
        {
            if (_made == null)
            {
                _made = new JSONClass();
                Parent[_key] = _made;
            }
            return _made;
        }

        private JSONNode Parent
        {
            get
            {
                if (_parent == null)
                {
                    throw new System.InvalidOperationException("Only a key of a JSON object can be set.");
                }
                return _parent;
            }
        }
    }
}
