using System;
using System.Collections.Generic;

namespace Belveren.Util.Parser
{
    /// <summary>
    /// A node in the parse result: a leaf wraps one token, and an inner node holds child
    /// completions.
    /// </summary>
    public class Completion
    {
        private IList<Completion> children;


        private Token token;
        private object value;
        private string type;

        internal Completion(Token token, string type)
        {
            this.token = token;
            // The token's value is copied once here; assigning Value later leaves the token
            // unchanged.
            this.value = token.Value;
            this.type = type;
        }

        public Completion(IList<Completion> children, string type)
        {
            this.children = children;
            this.type = type;
        }

        public IList<Completion> Children
        {
            get
            {
                return children;
            }
        }

        public Token Token
        {
            get
            {
                return token;
            }
        }

        /// <summary>
        /// Type of Completion.
        /// </summary>
        /// <remarks>
        /// This should be the same as the Type of the Term that created it, but unlikely to be identical since
        /// Terms can be converted to other Terms.
        /// </remarks>
        public string Type
        {
            get { return type; }
        }
        /// <summary>
        /// Valid only on inner nodes; on a leaf Children is null and indexing throws.
        /// </summary>
        public Completion this[int index]
        {
            get
            {
                return Children[index];
            }
        }

        public object Value
        {
            get
            {
                return value;
            }
            set
            {
                this.value = value;
            }
        }

        public override string ToString()
        {
            // Null values print as an empty string, never as the text "null".
            if (value == null)
                return string.Empty;
            else return value.ToString();
        }
    }
}
