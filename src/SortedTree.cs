/*
 * Stores values in a tree whose children are keyed by an integer order and kept sorted by it, and
 * addresses each node by a depth plus a path of orders from the root. GetNode turns every (index,
 * depth) pair into a node, and the public queries go through it, returning default or 0 when the
 * address leads nowhere. The tree tracks its height in depth, raising it on insert and recomputing
 * it before a removal detaches anything. Init must run before SetRootData, since the root only
 * exists after it and Clear discards it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SortedTree<T>
{
    /// <summary>
    /// Null before Init, after Clear and after the root itself is removed.
    /// </summary>
    private TreeNode<T> root;

    /// <summary>
    /// Height of the tree counted in levels: 0 with no root, 1 with only the root; CheckDepth uses
    /// it as the upper bound for addresses.
    /// </summary>
    private int depth;

    /// <summary>
    /// Scratch list reused by RemoveNode to hold nodes in post-order; emptied before and after each
    /// removal.
    /// </summary>
    private List<TreeNode<T>> listRemove;

    public SortedTree()
    {
        listRemove = new List<TreeNode<T>>();

        root = null;

        depth = 0;
    }

    public int Depth
    {
        get
        {
            return depth;
        }
    }

    /// <summary>
    /// Discards any existing nodes first, so calling it again starts a fresh one-level tree with an
    /// empty root.
    /// </summary>
    public void Init()
    {
        Clear();

        root = new TreeNode<T>();
        root.SetToRoot();

        depth = 1;
    }

    /// <summary>
    /// Works on an empty tree too: RemoveNode returns at once for a null root, and the fields are
    /// reset either way.
    /// </summary>
    public void Clear()
    {
        RemoveNode(root);

        listRemove.Clear();

        root = null;

        depth = 0;
    }

    /// <summary>
    /// Writes straight to the root, so it throws NullReferenceException unless Init has run.
    /// </summary>
    public void SetRootData(T data)
    {
        root.Data = data;
    }

    /// <summary>
    /// parent_index and parent_depth address the parent as in GetNode, and order becomes the
    /// child's key among its siblings; returns false when the parent is missing or order is
    /// negative.
    /// </summary>
    public bool AddChild(List<int> parent_index, int parent_depth, T data, int order)
    {
        TreeNode<T> parent = GetNode(parent_index, parent_depth);
        if (parent == null) {
            return false;
        }

        if (order < 0) {
            return false;
        }

        TreeNode<T> child = new TreeNode<T>();
        // The child is linked and given data only if parent.AddChild accepts the order, that is
        // when no sibling holds it yet.
        if (parent.AddChild(child, order)) {
            child.Data = data;
            child.AddParent(parent, order);
            CalcDepthWhenAdd(parent);
        }

        return true;
    }

    /// <summary>
    /// An address that resolves to nothing removes nothing.
    /// </summary>
    public void RemoveNode(List<int> index, int depth)
    {
        TreeNode<T> node = GetNode(index, depth);
        RemoveNode(node);
    }

    public T GetNodeData(int[] index, int depth)
    {
        List<int> list = new List<int>(index);
        return GetNodeData(list, depth);
    }

    public T GetNodeData(List<int> index, int depth)
    {
        TreeNode<T> node = GetNode(index, depth);
        if (node == null) {
            // default(T) is null for reference types, so a missing node and a node without data
            // look the same to the caller.
            return default(T);
        }

        return node.Data;
    }

    public int GetChildCount(List<int> index, int depth)
    {
        TreeNode<T> node = GetNode(index, depth);
        if (node == null) {
            return 0;
        }

        return node.ChildCount;
    }

    public T GetChildDataByOrder(List<int> index, int depth, int order)
    {
        TreeNode<T> node = GetNode(index, depth);
        if (node == null) {
            return default(T);
        }

        // order is the key, not a position: children with keys 0, 4 and 9 answer only to those
        // three values.
        TreeNode<T> child = node.GetChildByOrder(order);
        if (child == null) {
            return default(T);
        }

        return child.Data;
    }

    /// <summary>
    /// Fills the caller's list, cleared first, with the children's data in ascending order key;
    /// null data is skipped, so the result can be shorter than ChildCount.
    /// </summary>
    public void GetChildList(List<int> index, int depth, List<T> list)
    {
        list.Clear();

        TreeNode<T> node = GetNode(index, depth);
        if (node == null) {
            return;
        }

        if (node.ChildCount == 0) {
            return;
        }

        T childData;
        foreach (KeyValuePair<int, TreeNode<T>> pair in node.GetChildList()) {
            if (pair.Value != null) {
                childData = pair.Value.Data;
                if (childData != null) {
                    list.Add(childData);
                }
            }
        }
    }

    /// <summary>
    /// Before Init or after Clear the root is null and list comes back empty.
    /// </summary>
    public void TraversalAll(List<T> list)
    {
        Traversal(root, list);
    }

    public void TraversalNode(int[] index, int depth, List<T> list)
    {
        List<int> indexList = new List<int>(index);
        TraversalNode(indexList, depth, list);
    }

    /// <summary>
    /// Returns the data of the node and all its descendants, children ahead of their parents.
    /// </summary>
    public void TraversalNode(List<int> index, int depth, List<T> list)
    {
        TreeNode<T> node = GetNode(index, depth);
        Traversal(node, list);
    }

    /// <summary>
    /// Detaches delNode and its whole subtree, clearing each node's children, parent link and data.
    /// </summary>
    private void RemoveNode(TreeNode<T> delNode)
    {
        if (delNode == null) {
            return;
        }

        listRemove.Clear();

        // Must run before any node is detached, because it walks the tree while delNode is still
        // attached and skips delNode's subtree.
        CalcDepthWhenRemove(delNode);

        // Post-order puts every child ahead of its parent, so each node is detached from a parent
        // that is still linked.
        PostOrder(delNode, listRemove);

        foreach (TreeNode<T> node in listRemove) {
            // Parent is read before ClearNode, which sets it to null.
            TreeNode<T> parent = node.Parent;
            node.ClearNode();
            if (parent != null) {
                // RemoveChild finds the node by its Order, which ClearNode leaves untouched.
                parent.RemoveChild(node);
            }
        }

        if (delNode == root) {
            root = null;
        }

        listRemove.Clear();
    }

    /// <summary>
    /// Depth 1 is the root; for depth d the first d-1 entries of index are the orders to follow
    /// from the root, and extra entries are ignored. Example: depth 3 with index [2, 5] goes root,
    /// then child 2, then its child 5. Returns null for a depth outside 1..Depth, a too short index
    /// or any missing step.
    /// </summary>
    private TreeNode<T> GetNode(List<int> index, int depth)
    {
        // Checked before CheckDepth, so depth 1 returns the root field even when it is null.
        if (depth == 1) {
            return root;
        }

        if (!CheckDepth(depth)) {
            return null;
        }

        if (depth - 1 > index.Count) {
            return null;
        }

        int last = depth - 2;
        TreeNode<T> node = root;
        for (int i = 0; i < last; i++) {
            node = node.GetChildByOrder(index[i]);
            if (node == null) {
                return null;
            }
        }

        return node.GetChildByOrder(index[last]);
    }

    private bool CheckDepth(int depth)
    {
        if (depth <= 0 || depth > this.depth) {
            return false;
        }

        return true;
    }

    private void CalcDepthWhenAdd(TreeNode<T> parent)
    {
        if (parent == null) {
            return;
        }

        // A child sits one level below its parent, so the height grows only when the parent is on
        // the deepest level: height 2 with a parent at depth 2 becomes 3, while a parent at depth
        // 1 leaves it at 2.
        if (parent.Depth == depth) {
            depth = depth + 1;
        }
    }

    /// <summary>
    /// Removing the root empties the tree. Otherwise depth becomes the deepest level of the nodes
    /// left outside delNode's subtree.
    /// </summary>
    private void CalcDepthWhenRemove(TreeNode<T> delNode)
    {
        if (delNode.IsRoot) {
            depth = 0;
            return;
        }

        depth = MaxDepth(root, delNode);
    }

    /// <summary>
    /// Returns the largest Depth in node's subtree without descending into skip. Example: root (1)
    /// with children A (2) and C (2), A having child B (3); skipping A gives 2.
    /// </summary>
    private int MaxDepth(TreeNode<T> node, TreeNode<T> skip)
    {
        int max = node.Depth;
        foreach (KeyValuePair<int, TreeNode<T>> pair in node.GetChildList()) {
            if (pair.Value != null && pair.Value != skip) {
                int d = MaxDepth(pair.Value, skip);
                if (d > max) {
                    max = d;
                }
            }
        }

        return max;
    }

    private void PostOrder(TreeNode<T> startNode, List<TreeNode<T>> list)
    {
        if (startNode == null) {
            return;
        }

        // SortedList enumerates by ascending key, so siblings come out in order.
        foreach (KeyValuePair<int, TreeNode<T>> pair in startNode.GetChildList()) {
            PostOrder(pair.Value, list);
        }

        list.Add(startNode);
    }

    /// <summary>
    /// Collects nodes in post-order into a local list, then copies their non-null data into list,
    /// which is cleared first; a null node yields an empty list.
    /// </summary>
    private void Traversal(TreeNode<T> node, List<T> list)
    {
        List<TreeNode<T>> nodeList = new List<TreeNode<T>>();
        nodeList.Clear();

        PostOrder(node, nodeList);

        list.Clear();

        T nodeData;
        foreach (TreeNode<T> item in nodeList) {
            if (item != null) {
                nodeData = item.Data;
                if (nodeData != null) {
                    list.Add(nodeData);
                }
            }
        }
    }

    /// <summary>
    /// Holds its children in a SortedList keyed by order; depth and order stay -1 until SetToRoot
    /// or AddParent sets them.
    /// </summary>
    public class TreeNode<T1>
    {
        /// <summary>
        /// 부모
        /// </summary>
        private TreeNode<T1> parent;

        /// <summary>
        /// 자식 목록
        /// </summary>
        private SortedList<int, TreeNode<T1>> listChild;

        /// <summary>
        /// 부모와의 관계에서 자신의 순서
        /// </summary>
        private int order;

        /// <summary>
        /// 이 노드의 깊이
        /// </summary>
        private int depth;

        /// <summary>
        /// root 여부
        /// </summary>
        private bool isRoot;

        /// <summary>
        /// 데이터
        /// </summary>
        private T1 data;

        public TreeNode()
        {
            parent = null;

            order = -1;

            listChild = new SortedList<int, TreeNode<T1>>();

            isRoot = false;

            depth = -1;

            data = default(T1);
        }

        /// <summary>
        /// Example output: "depth: 2 order: 3 " followed by the data's own text.
        /// </summary>
        public override string ToString()
        {
            string str = "";
            if(data != null)
                str = "depth: " + depth + " order: " + order + " " + data.ToString();
            else
                str = "depth: " + depth + " order: " + order;


            return str;
        }

        public TreeNode<T1> Parent
        {
            get
            {
                return parent;
            }
        }
        public int Depth
        {
            get
            {
                return depth;
            }
        }
        public int Order
        {
            get
            {
                return order;
            }
        }
        public bool IsRoot
        {
            get
            {
                return isRoot;
            }
        }
        public T1 Data
        {
            get
            {
                return data;
            }
            set
            {
                data = value;
            }
        }
        public int ChildCount
        {
            get
            {
                return listChild.Count;
            }
        }
        /// <summary>
        /// Only this sets isRoot, which CalcDepthWhenRemove checks to decide the whole tree is
        /// being emptied.
        /// </summary>
        public void SetToRoot()
        {
            parent = null;

            order = 0;

            isRoot = true;

            depth = 1;
        }

        public TreeNode<T1> GetChildByOrder(int order)
        {
            TreeNode<T1> child;
            if (listChild.TryGetValue(order, out child)) {
                return child;
            }
            return null;
        }

        /// <summary>
        /// Returns the node's own SortedList rather than a copy; changing it while it is being
        /// enumerated throws InvalidOperationException.
        /// </summary>
        public SortedList<int, TreeNode<T1>> GetChildList()
        {
            return listChild;
        }

        /// <summary>
        /// Refuses a negative order or one already taken, returning false and keeping the existing
        /// child.
        /// </summary>
        public bool AddChild(TreeNode<T1> child, int order)
        {
            if (order < 0) {
                return false;
            }
            TreeNode<T1> tmp;
            if (!listChild.TryGetValue(order, out tmp)) {
                listChild[order] = child;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Depth comes from the parent's current Depth, so the parent must already have one; a
        /// negative order or null parent leaves this node unchanged.
        /// </summary>
        public void AddParent(TreeNode<T1> parent, int order)
        {
            if(order < 0)
                return;

            if (parent == null)
                return;

            this.parent = parent;

            this.depth = parent.Depth + 1;

            this.order = order;
        }

        /// <summary>
        /// Leaves order and depth in place, which RemoveChild needs to find the key.
        /// </summary>
        public void ClearNode()
        {
            listChild.Clear();

            parent = null;

            data = default(T1);
        }

        /// <summary>
        /// Does nothing when no child holds the key.
        /// </summary>
        public void RemoveChild(TreeNode<T1> child)
        {
            int key = child.Order;
            TreeNode<T1> tmp;
            if (!listChild.TryGetValue(key, out tmp)) {
                return;
            }

            listChild.Remove(key);
        }
    }
}
