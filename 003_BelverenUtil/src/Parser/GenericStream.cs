namespace Belveren.Util.Parser
{
    using System;
    using System.Collections.Generic;

    /// <summary>
    ///		The generic stream to be used as a buffer of streaming information.
    /// </summary>
    /// <typeparam name="TInput">
    ///		The input type to the stream -- usually <see cref="char"/>.
    /// </typeparam>
    /// <typeparam name="TOutput">
    ///		The type returned in the stream -- a Term typically.
    /// </typeparam>
    class GenericStream<TInput, TOutput> : ILookaheadStream<TOutput>
    {
        #region Data Members Of This Class
        private Term<TInput, TOutput> translator;
        private ILookaheadStream<TInput> input;
        private IList<TOutput> buffer;
        private int bufferPosition;
        /// <summary>
        /// True only for a stream built by the public constructor over an original input; clones
        /// are never original.
        /// </summary>
        private bool isOriginal;
        #endregion

        #region Constructor
        /// <summary>
        ///		Prepares the <see cref="GenericStream{TInput, TOutput}"/> object
        ///		using the given input stream and the translating terms.
        /// </summary>
        /// <param name="input">
        ///		The input objects to put into the stream.
        /// </param>
        /// <param name="translator">
        ///		The translating object that reads the input stream.
        /// </param>
        public GenericStream(ILookaheadStream<TInput> input, Term<TInput, TOutput> translator)
            : this(input, translator, null, 0)
        {
            // Runs after the chained constructor, which sets isOriginal to false, so this
            // assignment wins for the public constructor.
            isOriginal = input.IsOriginal;
        }

        /// <summary>
        ///		Constructor that allows for the input, translator and the buffers to
        ///		be built from the start.  This is usually done after the streams
        ///		are all executed to generate the buffer.
        /// </summary>
        /// <param name="input">
        ///		The input object to fill the stream.
        /// </param>
        /// <param name="translator">
        ///		The term to use to translate the input.
        /// </param>
        /// <param name="buffer">
        ///		The buffer to use as data in the data stream.
        /// </param>
        /// <param name="bufferPosition">
        ///		The current position within the buffer.
        /// </param>
        private GenericStream(ILookaheadStream<TInput> input, Term<TInput, TOutput> translator, IList<TOutput> buffer, int bufferPosition)
        {
            this.translator     = translator;
            this.input          = input;
            this.buffer         = buffer;
            this.bufferPosition = bufferPosition;
            this.isOriginal     = false;
        }
        #endregion

        #region ILookaheadStream Implementation

        /// <summary>
		///		**PUBLIC INSTANCE METHOD**
        /// </summary>
        /// <returns>
        ///		A string (usually <see cref="String"/>) that indicates what's inside the stream.
        /// </returns>
        public override string ToString()
        {
            // Shows the item at the current position without consuming it; an exhausted buffer
            // shows nothing, as no buffer does.
            if (buffer == null || bufferPosition >= buffer.Count)
            {
                return null;
            }
            return buffer[bufferPosition].ToString();
        }

		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
        public TOutput LL()
        {
            // When the buffer is exhausted or empty, the translator runs once more on the input to
            // produce the next batch of outputs.
            if (buffer == null || bufferPosition >= buffer.Count)
            {
                bufferPosition = 0;
                // The translator may return several outputs for one run; LL hands them out one at
                // a time from this buffer.
                buffer = translator.Execute(input);
            }
            // A null or empty result from the translator means no match, returned as the default
            // of TOutput rather than thrown.
            if (buffer == null || bufferPosition >= buffer.Count)
            {
                return default(TOutput);
            }
            return buffer[bufferPosition++];
        }

		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
        public bool IsEOF
        {
            // Outputs still buffered from the last run are not at the end yet.
            get { return input.IsEOF && (buffer == null || bufferPosition >= buffer.Count); }
        }

		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
        public bool IsOriginal
        {
            get { return isOriginal; }
        }

		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
        public ParseContext Context
        {
            get { return input.Context; }
        }

		/// <summary>
		///		**PUBLIC INSTANCE METHOD**
		/// </summary>
        public ILookaheadStream<TOutput> Clone()
        {
            // The clone shares the buffer list but keeps its own position and a cloned input, so
            // reading ahead on it leaves this stream where it was.
            return new GenericStream<TInput, TOutput>(input.Clone(), translator, buffer, bufferPosition);
        }
        #endregion
    }
}
