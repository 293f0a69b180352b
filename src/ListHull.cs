using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

/// <summary>
/// 包覆List的類，使其使用起來較為安全．使用原list的IndexOf, CopyTo, Count, get Item this[int index]
/// </summary>
public class ListHull<TVal>
{
    private IList<TVal> list;

    // ---

    public ListHull(IList<TVal> list)
    {
        this.list = list;
    }

    // ---

    // OK
    public bool ListIsNull { get { return list == null; } }
	// OK
	public int Count { get { return list == null ? 0 : list.Count; } }
	/// <summary>
	/// For foreach; a null list yields nothing
	/// </summary>
	public IEnumerator<TVal> GetEnumerator()
	{
		return (list ?? Array.Empty<TVal>()).GetEnumerator();
	}
	// OK
	public TVal this[int index]
	{
		// A null list yields default(TVal); an index out of range on a real list still throws.
		get{ return list == null ? default(TVal) : list[index]; }
	}

	// OK
	public int IndexOf(TVal val)
	{
		return list == null ? -1 : list.IndexOf (val);
	}

	// OK
	public void CopyTo(TVal[] array, int arrayIndex)
	{
		if (list == null)
		{
			return;
		}

		// A null list copies nothing and never throws; argument errors from a real list still pass
		// through.
		list.CopyTo (array, arrayIndex);
	}
}
