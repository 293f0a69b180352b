/*
 * Builds a SortedTree of SortedTreeData entries from index paths, creating each entry as the
 * requested subtype and storing its address in it so the entry can query the tree later; Init must
 * run before adding.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class SortedTreeEx
{
    private SortedTree<SortedTreeData> tree;

    public SortedTreeEx()
    {
        tree = new SortedTree<SortedTreeData>();
    }

    public void Init()
    {
        tree.Init();  
    }

    public List<SortedTreeData> TraversalAll()
    {
        List<SortedTreeData> list = new List<SortedTreeData>();
        tree.TraversalAll(list);

        return list;
    }

    public SortedTreeData AddTreeData<T>(int[] index, int depth)
    {
        List<int> list = new List<int>(index);
        return AddTreeData<T>(list, depth);
    }

    public SortedTreeData AddTreeData<T>(List<int> index, int depth)
    {
        SortedTreeData data = tree.GetNodeData(index, depth);
        if (data != null) {
            return data;
        }

        // T must derive from SortedTreeData and have a parameterless constructor, or creation or
        // the cast throws.
        data = (SortedTreeData)Activator.CreateInstance(typeof(T));
        data.tree = tree;
        data.depth = depth;
        // Stores the caller's list itself, not a copy, so changing that list later changes the
        // entry's address.
        data.index = index;
        if (depth == 1) {
            data.order = 0;
            tree.SetRootData(data);
        } else {
            // The last path entry is the entry's order and the rest addresses the parent: index
            // [2, 5] at depth 3 becomes child 5 of the depth-2 node at 2.
            data.order = index[depth - 2];
            tree.AddChild(data.index, depth - 1, data, data.order);
        }

        return data;
    }

    public SortedTreeData GetNodeData(int[] index, int depth)
    {
        return tree.GetNodeData(index, depth);
    }

    public SortedTreeData GetNodeData(List<int> index, int depth)
    {
        return tree.GetNodeData(index, depth);
    }
}
