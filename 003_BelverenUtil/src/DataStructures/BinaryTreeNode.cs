namespace Belveren.Util.DataStructures
{
    public class BinaryTreeNode<T> : Node<T>
    {
        /// <summary>
        /// Both slots are always filled, even with nulls, so Left and Right can use indexes 0 and 1
        /// directly.
        /// </summary>
        public BinaryTreeNode(): base(default(T), new NodeList<T>(2))
        {
            Neighbors.Add(null);
            Neighbors.Add(null);
        }

        public BinaryTreeNode(T data) : base(data, new NodeList<T>(2))
        {
            Neighbors.Add(null);
            Neighbors.Add(null);
        }

        public BinaryTreeNode(T data, BinaryTreeNode<T> left, BinaryTreeNode<T> right)
            : base(data, new NodeList<T>(2))
        {
            Neighbors.Add(left);
            Neighbors.Add(right);
        }

        public BinaryTreeNode<T> Left
        {
            get
            {
                return (BinaryTreeNode<T>)Neighbors[0];
            }
            set
            {
                Neighbors[0] = value;
            }
        }

        public BinaryTreeNode<T> Right
        {
            get
            {
                return (BinaryTreeNode<T>)Neighbors[1];
            }
            set
            {
                Neighbors[1] = value;
            }
        }

        /// <summary>
        /// A positive index walks that many steps to the right and a negative index walks that many
        /// steps to the left; 0 returns this node. The result is null when the walk runs past the
        /// end of the chain.
        /// </summary>
        public BinaryTreeNode<T> this[int index]
        {
            get
            {
                // create a reference to walk the view from the start node
                BinaryTreeNode<T> node = this;

                // if we wish to move right, move right while we have
                // a valid node and a positive index
                if (index > 0)
                    for (; index-- > 0 && node != null; node = node.Right) ;

                // otherwise, if we wish to move left, move left while we have
                // a valid node and a negative index
                else if (index < 0)
                    for (; index++ < 0 && node != null; node = node.Left) ;

                return node;
            }
        }
    }
}
