using System;

namespace Belveren.Util.Parser
{
    /// <summary>
    /// Stores current position in input file.
    /// </summary>
    public struct ParseContext
    {
        private int lineIndex;
        private int characterIndex;

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="lineIndex"></param>
        /// <param name="characterIndex"></param>
        public ParseContext(int lineIndex, int characterIndex)
        {
            this.lineIndex = lineIndex;
            this.characterIndex = characterIndex;
        }

        /// <summary>
        /// Current line.
        /// </summary>
        public int Line { get { return lineIndex; } }

        /// <summary>
        /// Current char inside current line.
        /// </summary>
        public int Character { get { return characterIndex; } }

        /// <summary>
        /// Gives text such as "Line:3 Char:7" for failure messages.
        /// </summary>
        public override string ToString()
        {
            return string.Format("Line:{0} Char:{1}", this.Line, this.Character);
        }
    }
}
