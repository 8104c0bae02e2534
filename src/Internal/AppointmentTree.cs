/*
 * Indexes appointments by their time interval in a self-balancing (AVL) binary search tree, so a
 * view can quickly fetch every interval that overlaps a visible range. Nodes are ordered by start
 * and then by duration, and appointments with an identical interval share one node. After each
 * insertion or removal, the nodes along the changed path are rebalanced, and each one recomputes
 * its height and the earliest start and latest end in its subtree. Queries use those subtree
 * bounds to skip whole branches. They return nodes in ascending order, or in descending order for
 * the reversed variant.
 */
namespace DevExpress.Xpf.Scheduling.Internal {
    using System;
    using System.Collections.Generic;
    using DevExpress.Mvvm;

    sealed class AppointmentTree {
        /// <summary>
        /// Null when the tree is empty. Add and Remove reassign it from the recursive helper's
        /// return value, because a rotation can put a different node at the top.
        /// </summary>
        public AppointmentTreeNode Root { get; private set; }
        public void Add(DateTimeRange interval, AppointmentItem apt) {
            Root = InsertCore(Root, interval, apt);
        }
        public void Remove(DateTimeRange interval, AppointmentItem apt) {
            Root = RemoveCore(Root, interval, apt);
        }
        public void Clear() {
            Root = null;
        }
        public List<AppointmentTreeNode> GetNodes(DateTimeRange interval) {
            var res = new List<AppointmentTreeNode>();
            GetOverlappingNodes(Root, interval, res);
            return res;
        }
        public List<AppointmentTreeNode> GetNodesReversed(DateTimeRange interval) {
            var res = new List<AppointmentTreeNode>();
            GetOverlappingNodes_Reversed(Root, interval, res);
            return res;
        }
        /// <summary>
        /// Returns the new root of this subtree, so each caller stores the result back into its
        /// child link. A null slot becomes a new leaf.
        /// </summary>
        AppointmentTreeNode InsertCore(AppointmentTreeNode node, DateTimeRange interval, AppointmentItem apt) {
            if(node == null)
                return new AppointmentTreeNode(interval, apt);
            // Example: with a node at 9:00-10:00, inserting 9:00-9:30 goes left (same start,
            // shorter), and 9:00-11:00 goes right (same start, longer).
            if(interval.Start < node.Start || (interval.Start == node.Start && interval.Duration < node.Interval.Duration))
                node.Left = InsertCore(node.Left, interval, apt);
            else if(node.Interval.Equals(interval)) {
                node.Add(apt);
                return node;
            }
            else node.Right = InsertCore(node.Right, interval, apt);
            return Balance(node);
        }
        /// <summary>
        /// Mirrors InsertCore's ordering to find the node. An interval that is not in the tree
        /// leaves it unchanged.
        /// </summary>
        AppointmentTreeNode RemoveCore(AppointmentTreeNode node, DateTimeRange interval, AppointmentItem apt) {
            if(node == null)
                return null;
            if(interval.Start < node.Start || (interval.Start == node.Start && interval.Duration < node.Interval.Duration))
                node.Left = RemoveCore(node.Left, interval, apt);
            else if(!node.Interval.Equals(interval))
                node.Right = RemoveCore(node.Right, interval, apt);
            else {
                node.Remove(apt);
                // The node stays in place while other appointments still share its interval.
                if(!node.IsEmpty) return node;
                if(node.Right == null)
                    return node.Left;
                // Replaces the emptied node with its in-order successor, the leftmost node of the
                // right subtree. The successor must be found before RemoveRightMinNode unlinks it,
                // and then it adopts both of the old children.
                var minNode = GetRightMinNode(node.Right);
                minNode.Right = RemoveRightMinNode(node.Right);
                minNode.Left = node.Left;
                return Balance(minNode);
            }
            return Balance(node);
        }
        /// <summary>
        /// Expects both children to be balanced already. The balance factor is right height minus
        /// left height. At +2 the node rotates left, first rotating the right child right if that
        /// child leans left (the double-rotation case). At -2 it does the mirror image.
        /// </summary>
        AppointmentTreeNode Balance(AppointmentTreeNode node) {
            node.CalcNodeParams();
            if(node.GetBalanceFactor() == 2) {
                if(node.Right.GetBalanceFactor() < 0)
                    node.Right = RotateRight(node.Right);
                return RotateLeft(node);
            }
            if(node.GetBalanceFactor() == -2) {
                if(node.Left.GetBalanceFactor() > 0)
                    node.Left = RotateLeft(node.Left);
                return RotateRight(node);
            }
            return node;
        }
        /// <summary>
        /// The lowered node is recomputed before the new top, because the top's height and bounds
        /// depend on it. The rotation keeps the start/duration order.
        /// </summary>
        AppointmentTreeNode RotateRight(AppointmentTreeNode node) {
            var topNode = node.Left;
            node.Left = topNode.Right;
            topNode.Right = node;
            node.CalcNodeParams();
            topNode.CalcNodeParams();
            return topNode;
        }
        AppointmentTreeNode RotateLeft(AppointmentTreeNode node) {
            var topNode = node.Right;
            node.Right = topNode.Left;
            topNode.Left = node;
            node.CalcNodeParams();
            topNode.CalcNodeParams();
            return topNode;
        }
        AppointmentTreeNode GetRightMinNode(AppointmentTreeNode node) {
            if(node.Left == null)
                return node;
            return GetRightMinNode(node.Left);
        }
        /// <summary>
        /// Detaches the leftmost node by putting its right child in its place, then rebalances each
        /// node back up the left spine.
        /// </summary>
        AppointmentTreeNode RemoveRightMinNode(AppointmentTreeNode node) {
            if(node.Left == null)
                return node.Right;
            node.Left = RemoveRightMinNode(node.Left);
            return Balance(node);
        }
        /// <summary>
        /// Collects nodes in order (left, self, right), so results come out by ascending start and
        /// then duration. IntersectsWithExcludingBoundsEx decides what counts as an overlap.
        /// </summary>
        void GetOverlappingNodes(AppointmentTreeNode node, DateTimeRange interval, 
            List<AppointmentTreeNode> res) {
            // Skips the whole subtree when the query starts after its latest end or ends before
            // its earliest start.
            if(node == null || interval.Start > node.MaxEnd || interval.End < node.MinStart)
                return;
            GetOverlappingNodes(node.Left, interval, res);
            if(DateTimeRangeHelper.IntersectsWithExcludingBoundsEx(node.Interval, interval))
                res.Add(node);
            // Nodes on the right all start at or after this node's start. If the query ends before
            // that start, none of them can overlap.
            if(interval.End >= node.Start)
                GetOverlappingNodes(node.Right, interval, res);
        }
        /// <summary>
        /// Uses the same pruning as GetOverlappingNodes but visits right, self, left, so results
        /// come out in descending order.
        /// </summary>
        void GetOverlappingNodes_Reversed(AppointmentTreeNode node, DateTimeRange interval,
            List<AppointmentTreeNode> res) {
            if(node == null || interval.Start > node.MaxEnd || interval.End < node.MinStart)
                return;
            if(interval.End >= node.Start)
                GetOverlappingNodes_Reversed(node.Right, interval, res);
            if(DateTimeRangeHelper.IntersectsWithExcludingBoundsEx(node.Interval, interval))
                res.Add(node);
            GetOverlappingNodes_Reversed(node.Left, interval, res);
        }
    }
    sealed class AppointmentTreeNode {
        readonly List<AppointmentItem> items;
        /// <summary>
        /// A leaf has height 1. GetHeight treats a missing child as 0.
        /// </summary>
        int height = 1;

        public AppointmentTreeNode(DateTimeRange interval, AppointmentItem apt) {
            items = new List<AppointmentItem>(3);
            Interval = interval;
            MinStart = interval.Start;
            MaxEnd = interval.End;
            items.Add(apt);
        }
        public IEnumerable<AppointmentItem> Items { get { return items; } }
        public bool IsEmpty { get { return items.Count == 0; } }

        public int Height { get { return height; } }
        public DateTime Start { get { return Interval.Start; } }
        public DateTime End { get { return Interval.End; } }
        public DateTime MinStart { get; private set; }
        public DateTime MaxEnd { get; private set; }
        public DateTimeRange Interval { get; private set; }
        public AppointmentTreeNode Left { get; set; }
        public AppointmentTreeNode Right { get; set; }
        public void Add(AppointmentItem item) {
            items.Add(item);
        }
        public void Remove(AppointmentItem item) {
            items.Remove(item);
        }
        public void CalcNodeParams() {
            CalcMinStart();
            CalcMaxEnd();
            CalcHeight();
        }       
        /// <summary>
        /// Only the left subtree is checked, because the tree's ordering keeps every start in the
        /// right subtree at or after this node's start.
        /// </summary>
        void CalcMinStart() {
            MinStart = Start;
            if(Left != null && Left.MinStart < MinStart)
                MinStart = Left.MinStart;
        }
        /// <summary>
        /// The latest end can lie in either subtree, since a later-starting node may end earlier
        /// than a shorter one.
        /// </summary>
        void CalcMaxEnd() {
            MaxEnd = End;
            if(Left != null && Left.MaxEnd > MaxEnd)
                MaxEnd = Left.MaxEnd;
            if(Right != null && Right.MaxEnd > MaxEnd)
                MaxEnd = Right.MaxEnd;
        }
        void CalcHeight() {
            int leftHeight = Left.GetHeight();
            int rightHeight = Right.GetHeight();
            height = (leftHeight > rightHeight ? leftHeight : rightHeight) + 1;
        }
    }
    static class AppointmentTreeNodeExtensions {
        public static int GetHeight(this AppointmentTreeNode node) {
            if(node == null)
                return 0;
            return node.Height;
        }
        /// <summary>
        /// Positive values mean the node is right-heavy. Balance keeps the value between -1 and 1.
        /// </summary>
        public static int GetBalanceFactor(this AppointmentTreeNode node) {
            if(node == null)
                return 0;
            return node.Right.GetHeight() - node.Left.GetHeight();
        }
    }
}
