/*
 * Doubly linked nodes for a scrolled UI list; each UIListItem pairs a data index with a
 * GameObject, and changing the index re-points that object's cUIScrollListBase back at the node.
 */
using UnityEngine;
using System;

public class ListItemBase
{
	public ListItemBase Prev;
	public ListItemBase Next;
	
	public ListItemBase()
	{
		Prev = Next = null;
	}
}

public class UIListItem : ListItemBase
{
	public int Index;
	public GameObject Target;
	
	public UIListItem()
	{
		Index = -1;
		Target = null;
	}
	
	public void SetIndex( int index ) 
	{
		if (Index != index)
		{
			Index = index;
			
			if (Target != null)
			{
				cUIScrollListBase sItem = Target.GetComponent<cUIScrollListBase>();
				sItem.ListItem = this;
			}
		}
	}
}

public class cUIScrollListBase : MonoBehaviour
{
	public UIListItem ListItem;
}
