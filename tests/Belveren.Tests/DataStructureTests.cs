/*
 * Exercises the utility data structures and codecs with small, hand-checkable inputs. Covered are
 * LZW at automatic and fixed widths, Base32 and Rot13, the binary tree indexer, graphs and the
 * acyclic graph, set operators, list events, enumerable helpers and an array comparer. Each test
 * builds its own objects. The only shared state is the read-only `Text` input.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Belveren.Util;
using Belveren.Util.Compression;
using Belveren.Util.Cryptography;
using Belveren.Util.DataStructures;
using Xunit;

namespace Belveren.Tests
{
    public class DataStructureTests
    {
        /// <summary>
        /// Its repeated substrings give LZW something to build a dictionary from. Every round trip
        /// in this class compresses this same input.
        /// </summary>
        private static readonly byte[] Text = Encoding.ASCII.GetBytes("TOBEORNOTTOBEORTOBEORNOT#TOBEORNOTTOBEORTOBEORNOT");

        /// <summary>
        /// Decompress must be given the width the data was compressed with. This helper takes it as
        /// a parameter instead of assuming one.
        /// </summary>
        private static byte[] Decompress(byte[] packed, int width)
        {
            MemoryStream unpacked = new MemoryStream();
            LZW.Decompress(new MemoryStream(packed), unpacked, width);
            return unpacked.ToArray();
        }

        [Fact]
        public void LzwRoundTripsWithAutomaticAndFixedWidths()
        {
            MemoryStream packed = new MemoryStream();
            // The overload without a width picks one and returns it. That returned value is what
            // makes the packed bytes decodable again.
            int width = LZW.Compress(new MemoryStream(Text), packed);
            Assert.Equal(Text, Decompress(packed.ToArray(), width));
            // Both ends of the accepted width range are checked: 8 and 25 round-trip, while 7 is
            // refused by Compress and 26 by Decompress.
            foreach (int fixedWidth in new[] { 8, 12, 25 })
            {
                packed = new MemoryStream();
                LZW.Compress(new MemoryStream(Text), packed, fixedWidth);
                Assert.Equal(Text, Decompress(packed.ToArray(), fixedWidth));
            }
            Assert.Throws<ArgumentOutOfRangeException>(() => LZW.Compress(new MemoryStream(Text), new MemoryStream(), 7));
            // The input stream here is empty, so the exception comes from the width check alone,
            // before any data is read.
            Assert.Throws<ArgumentOutOfRangeException>(() => LZW.Decompress(new MemoryStream(), new MemoryStream(), 26));
        }

        [Fact]
        public void Base32AndRot13()
        {
            // Three input bytes are 24 bits, which fill five 5-bit groups, so the encoding is five
            // characters long; the last group is only partly filled.
            Assert.Equal("6n9hq", Base32.Encode(new byte[] { 0xF0, 0xBF, 0xC7 }));
            Assert.Equal("Uryyb, Jbeyq!", Rot13.Transform("Hello, World!"));
            Assert.Equal("Hello, World!", Rot13.Transform(Rot13.Transform("Hello, World!")));
        }

        [Fact]
        public void BinaryTreeNodeIndexerWalksLeftAndRight()
        {
            // Each value equals the index that reaches it. -2 is two steps left (0 → -1 → -2), and
            // 1 is one step right. Index 2 would be two steps right, where there is no node, so
            // the result is null.
            BinaryTreeNode<int> node = new BinaryTreeNode<int>(0,
                new BinaryTreeNode<int>(-1, new BinaryTreeNode<int>(-2), null),
                new BinaryTreeNode<int>(1));
            Assert.Equal(-2, node[-2].Value);
            Assert.Equal(1, node[1].Value);
            Assert.Null(node[2]);
        }

        [Fact]
        public void GraphAddsAndRemovesNodesAndEdges()
        {
            Graph<string> graph = new Graph<string>();
            GraphNode<string> a = new GraphNode<string>("a"), b = new GraphNode<string>("b");
            graph.AddNode(a);
            graph.AddNode(b);
            // A null value is a legal node. The cast chooses the AddNode overload that takes a
            // value rather than a GraphNode.
            graph.AddNode((string)null);
            graph.AddUndirectedEdge(a, b, 5);
            Assert.True(graph.Contains("b"));
            Assert.True(graph.Contains(null));
            // Removing "b" must also clear the edge and its cost that AddUndirectedEdge stored on
            // "a". Otherwise `a` would still point at a node no longer in the graph.
            Assert.True(graph.Remove("b"));
            Assert.False(graph.Contains("b"));
            Assert.Empty(a.Neighbors);
            Assert.Empty(a.Costs);
        }

        [Fact]
        public void DirectedAcyclicGraphRefusesACycleAndStaysAcyclic()
        {
            DirectedAcyclicGraph<string> dag = new DirectedAcyclicGraph<string>();
            GraphNode<string> a = new GraphNode<string>("a"), b = new GraphNode<string>("b");
            dag.AddNode(a);
            dag.AddNode(b);
            dag.AddDirectedEdge(a, b);
            // The edge b → a would close a cycle with a → b, so it is refused. The two assertions
            // after it show the refusal leaves b's neighbour and cost lists empty, not
            // half-updated.
            Assert.Throws<InvalidOperationException>(() => dag.AddDirectedEdge(b, a));
            Assert.Empty(b.Neighbors);
            Assert.Empty(b.Costs);
            // Sources are the nodes with no incoming edge. After the refused edge only "a"
            // qualifies.
            Assert.Equal(new[] { "a" }, dag.Sources.Select(n => n.Value));
        }

        [Fact]
        public void SetOperators()
        {
            // With x = {1,2,3} and y = {3,4}: | is the union {1,2,3,4}, & is the intersection {3},
            // - is what is only in x {1,2}, and ^ is what is in exactly one set {1,2,4}.
            Set<int> x = new Set<int>(1, 2, 3), y = new Set<int>(3, 4);
            Assert.Equal(new Set<int>(1, 2, 3, 4), x | y);
            Assert.Equal(new Set<int>(3), x & y);
            Assert.Equal(new Set<int>(1, 2), x - y);
            Assert.Equal(new Set<int>(1, 2, 4), x ^ y);
            // When the comparer is passed ahead of the items, Equals and GetHashCode use it. Sets
            // holding "Word" and "word" are therefore equal and hash alike, as a dictionary key
            // would need.
            Set<string> upper = new Set<string>(StringComparer.OrdinalIgnoreCase, "Word");
            Set<string> lower = new Set<string>(StringComparer.OrdinalIgnoreCase, "word");
            Assert.True(upper.Equals(lower));
            Assert.Equal(upper.GetHashCode(), lower.GetHashCode());
        }

        [Fact]
        public void NotifyListRaisesEvents()
        {
            NotifyList<string> list = new NotifyList<string>();
            List<string> log = new List<string>();
            // ItemAdded reports the item and the index where it landed. ItemRemoved reports only
            // the item. Insert(0, "b") therefore logs "+b0", and Remove and RemoveAt both log "-"
            // plus the item.
            list.ItemAdded += (item, index) => log.Add("+" + item + index);
            list.ItemRemoved += item => log.Add("-" + item);
            list.Add("a");
            list.Insert(0, "b");
            list.Remove("a");
            list.RemoveAt(0);
            Assert.Equal(new[] { "+a0", "+b0", "-a", "-b" }, log);
        }

        [Fact]
        public void CollectionsAndEnumerables()
        {
            // Concat appends the extra arguments after the array. Mid(list, 1, 2) takes two items
            // starting at index 1, giving 2 and 3.
            Assert.Equal(new[] { 1, 2, 3 }, CollectionUtil.Concat(new[] { 1 }, 2, 3));
            Assert.Equal(new[] { 2, 3 }, CollectionUtil.Mid(new List<int> { 1, 2, 3, 4 }, 1, 2));
            // The merging enumerable yields the first sequence, then the second. As called here,
            // the excluding one yields only the items for which the predicate returns true.
            Assert.Equal(new[] { 1, 2, 3 }, EnumeratorUtil.CreateMergingEnumerable(new[] { 1 }, new[] { 2, 3 }));
            Assert.Equal(new[] { 2, 4 }, EnumeratorUtil.CreateExcludingEnumerable(new[] { 1, 2, 3, 4 }, n => n % 2 == 0));
            IEnumerator<string> adapted = EnumeratorUtil.CreateEnumeratorAdaptor<int, string>(
                new List<int> { 7 }.GetEnumerator(), n => "#" + n);
            Assert.True(adapted.MoveNext());
            Assert.Equal("#7", adapted.Current);
            Assert.Equal("#7", ((IEnumerator)adapted).Current);
        }

        [Fact]
        public void ArrayComparerServesAsDictionaryComparer()
        {
            // Keys match by contents, not by reference, so a new array {1,2} finds the entry.
            // Element order and length both matter: {2,1} and {1,2,3} miss.
            Dictionary<int[], string> map = new Dictionary<int[], string>(new ArrayComparer<int>());
            map[new[] { 1, 2 }] = "a";
            Assert.Equal("a", map[new[] { 1, 2 }]);
            Assert.False(map.ContainsKey(new[] { 2, 1 }));
            Assert.False(map.ContainsKey(new[] { 1, 2, 3 }));
            IEqualityComparer<int[]> comparer = new ArrayComparer<int>();
            // Two nulls count as equal, but null never equals an array, not even an empty one.
            Assert.True(comparer.Equals(null, null));
            Assert.False(comparer.Equals(null, new int[0]));
        }
    }
}
