/*
 * Holds one tree entry's values together with its own address (tree, index path, depth), so the
 * entry can ask the shared SortedTree for its parent and children.
 */
using UnityEngine;
using System.Collections.Generic;

public class SortedTreeData
{
    public int dataID;
    public int type;
    public int order;
    public int depth; 
    public SortedTree<SortedTreeData> tree;
    public List<int> index = new List<int>();

    public SortedTreeData()
    {
    }

    public SortedTreeData GetParent()
    {
        // At depth-1 GetNode reads one fewer index entry, so the same path reaches the parent; at
        // depth 1 it asks for depth 0 and gets null.
        return tree.GetNodeData(index, depth - 1);
    }

    public SortedTreeData GetChild(int order)
    {
        return tree.GetChildDataByOrder(index, depth, order);
    }

    public List<SortedTreeData> GetChildList()
    {
        List<SortedTreeData> list = new List<SortedTreeData>();

        tree.GetChildList(index, depth, list);

        return list;
    }

    public int GetChildCount()
    {
        return tree.GetChildCount(index, depth);
    }

    /// <summary>
    /// seq is a 1-based position among children sorted by order; out of range gives 0.
    /// </summary>
    public int GetOrder(int seq)
    {
        if (seq <= 0 || seq > GetChildCount()) {
            return 0;
        }

        List<SortedTreeData> list = GetChildList();
        return list[seq - 1].order;
    }
}
