/*
 * A lexed token: the primitives it was built from, its type name and its parse context, all fixed
 * at construction. Value starts null and is the only member that can be set later.
 */
namespace Belveren.Util.Parser
{
	using System;
	using System.Collections.Generic;
	
	public class Token
	{
		private IList<LexerPrimitive> primitives;
		private String type;
		private ParseContext context;
		private object value;

		public Token(IList<LexerPrimitive> primitives, String type, ParseContext context)
		{
			this.primitives = primitives;
			this.type = type;
			this.context = context;
		}

		public IList<LexerPrimitive> Primitives
		{
			get
			{
				return this.primitives;
			}
		}

		public String Type
		{
			get
			{
				return this.type;
			}
		}

		public ParseContext Context
		{
			get
			{
				return context;
			}
		}

		public object Value
		{
			get
			{
				return this.value;
			}

			set
			{
				this.value = value;
			}
		}

		public override string ToString()
		{
			// Printing a token shows only its type name, not its text or value.
			return type;
		}
	}
}
