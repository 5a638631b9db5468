using System.Collections.Specialized;

namespace Belveren.Util.Compression {
    /// <summary>
    /// A node in a byte-keyed trie: following bytes from the root leads to the node whose Code
    /// stands for that byte sequence.
    /// </summary>
    internal class PatternNode {
        public uint Code;
        /// <summary>
        /// Created on first write, so nodes without children hold no dictionary; HybridDictionary
        /// suits both small and large numbers of children.
        /// </summary>
        HybridDictionary childNodes;

        public PatternNode(uint code) {
            this.Code = code;
            this.childNodes = null;
        }

        public PatternNode this[byte b] {
            get {
                // A missing child, whether or not the dictionary exists yet, reads as null.
                if(childNodes == null) return null;
                // Call the default properties to get the values
                return (PatternNode)childNodes[b];
            }
            set {
                if(this.childNodes == null) this.childNodes = new HybridDictionary();
                // Call the default properties to set the values
                childNodes[b] = value;
            }
        }
    }
}
