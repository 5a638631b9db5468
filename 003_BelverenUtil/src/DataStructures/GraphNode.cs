/*
 * A generic graph node that passes its value and neighbours to the base Node<T> and adds a list of
 * untyped costs, kept apart from the value.
 */
using System.Collections.Generic;

namespace Belveren.Util.DataStructures
{
   public class GraphNode<T> : Node<T>
   {
      #region Constructors

      public GraphNode()
      {
      }

      public GraphNode( T value )
         :
         base( value )
      {
      }

      public GraphNode( T value, NodeList<T> neighbors )
         :
         base( value, neighbors )
      {
      }

      #endregion

      #region Public Properites

      /// <summary>
      /// Re-exposes base.Neighbors through a get-only property that hides the base member.
      /// </summary>
      public new NodeList<T> Neighbors
      {
         get
         {
            return base.Neighbors;
         }
      }

      /// <summary>
      /// Used for associating a cost with this node - not the same as value.
      /// </summary>
      public List<object> Costs
      {
         get
         {
            // Created on first read, so callers always get the same non-null list to add to.
            if (costs == null)
            {
               costs = new List<object>();
            }
            return costs;
         }
      }
      #endregion

      #region Private Members

      private List<object> costs;
      #endregion
   }
}
