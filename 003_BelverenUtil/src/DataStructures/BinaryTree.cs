/*
 * Holds a generic binary tree as one root node reference, which callers read or replace directly;
 * Clear sets it back to null.
 */
namespace Belveren.Util.DataStructures
{
	public class BinaryTree<T>
	{
		#region Private Instance Variables

		private BinaryTreeNode<T> root;

		#endregion

		public BinaryTree()
		{
			root = null;
		}

		public virtual void Clear()
		{
			root = null;
		}

		public BinaryTreeNode<T> Root
		{
			get { return root; }
			set { root = value; }
		}
	}
}
