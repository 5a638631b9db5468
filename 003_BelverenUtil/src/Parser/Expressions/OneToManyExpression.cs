namespace Belveren.Util.Parser.Expressions {
	using System;
	using System.Collections.Generic;
	using Belveren.Util.DataStructures;

	/// <summary>
	/// An expression that allows for repetition.
	/// (ie a+, class+)
	/// </summary>
	internal class OneToManyExpression<TInput, TOutput> : Term<TInput, TOutput> {
		private Term<TInput, TOutput> multiplicand;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="multiplicand">
		/// Term to be repeated.
		/// </param>
		public OneToManyExpression(Term<TInput, TOutput> multiplicand) {
			if (multiplicand == null) {
				throw new ArgumentNullException("multiplicand");
			}
			this.multiplicand = multiplicand;
		}

		#region implemented abstract members of TreeNode<Term<TInput,TOutput>>

		public override string Type 
		{
			get { return "+"; }
		}

		/// <summary>
		/// Return the tree structure of the expression.
		/// </summary>
		/// <value>
		/// The structure of the term as a single tree node.
		/// </value>
		public override BinaryTreeNode<Term<TInput, TOutput>> Structure {
			get {
				return new BinaryTreeNode<Term<TInput, TOutput>>(this, multiplicand.Structure, null);
			}
		}

		/// <summary>
		/// Executes the expression.
		/// </summary>
		/// <param name="stream">
		/// The input to parse.
		/// </param>
		/// <returns>
		/// List of nodes.
		/// </returns>
		public override IList<TOutput> Execute(ILookaheadStream<TInput> stream) {
			IList<TOutput> previousResult = multiplicand.Execute(stream);
			if (previousResult == null) {
				return null;
			}
			List<TOutput> result = new List<TOutput>(previousResult);
			ILookaheadStream<TInput> clonedStream = stream.Clone();
			while (multiplicand.Execute(clonedStream) != null) {
				foreach (TOutput output in multiplicand.Execute(stream)) {
					result.Add(output);
				}
			}
			return result;
		}
		#endregion

		/// <summary>
		/// Returns the string representation of the expression.
		/// </summary>
		/// <returns>
		/// String representation of the combined terms.
		/// </returns>
		public override string ToString() {
			return "(" + multiplicand.ToString() + ")+";
		}
	}
}
