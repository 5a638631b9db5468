
/*
 * Character source for the parser that hands out one character at a time from a string and tracks
 * the 1-based line and column of the next character. Clone gives an independent cursor over the
 * same text at the same position, line and column, so lookahead can read ahead without moving the
 * original stream.
 */
namespace Belveren.Util.Parser
{
    class CharacterStream : ILookaheadStream<char>
    {
        private string buffer;
        private int position;
        private bool isOriginal;

        // starts at 1 DEF31554
        private int lineIndex = 1;
        private int characterIndex = 1;

        public CharacterStream(string buffer)
        {
            this.buffer = buffer;
            this.isOriginal = true;
        }

        /// <summary>
        /// A clone shares the text and starts at the same position and line and column; IsOriginal
        /// is false for it.
        /// </summary>
        private CharacterStream(string buffer, int position)
        {
            this.buffer = buffer;
            this.position = position;
            this.isOriginal = false;
        }

        #region IStream<char> Members

        public ILookaheadStream<char> Clone()
        {
            CharacterStream clone = new CharacterStream(this.buffer, this.position);
            clone.lineIndex = this.lineIndex;
            clone.characterIndex = this.characterIndex;
            return clone;
        }

        public override string ToString()
        {
            // Shows only the text not yet read.
            return this.buffer.Substring(this.position);
        }

        public char LL()
        {
            if (this.position < 0 || this.position >= this.buffer.Length)
                return '\0';

            char c = this.buffer[this.position++];
            this.characterIndex++;
            if (c == '\n')
            {
                this.lineIndex++;
                this.characterIndex = 1;
            }
            return c;
        }

        public bool IsEOF
        {
            get
            {
                return this.position >= this.buffer.Length;
            }
        }

        public bool IsOriginal
        {
            get
            {
                return this.isOriginal;
            }
        }

        #endregion


        /// <summary>
        /// Creates a new ParseContext on each call, holding the line and column of the next
        /// character to be read.
        /// </summary>
        public ParseContext Context
        {
            get
            {
                return new ParseContext(this.lineIndex, this.characterIndex);
            }
        }
    }
}
