// Stand-in for NGUI's recycling list panel. It uses the game's UIListItem, so the game's project
// compiles this file into the game's own assembly, as Unity compiles plug-in scripts with the game.
// Init makes the visible rows from Template under Grid and binds each to an entry through the
// callback; removing an entry binds the rows after it to the following entries. DragTo is the host's
// drag: the rows move on to other entries, and the drag's end is reported.
using System;
using System.Collections.Generic;
using UnityEngine;

public class UIDraggablePanel2 : MonoBehaviour
{
	public GameObject Template;
	public UIGrid Grid;
	public int VisibleCount = 8;
	public bool disableDragIfFits;
	public Action onDragFinished;

	readonly List<UIListItem> mItems = new List<UIListItem>();
	Action<UIListItem, int> mCallback;

	public int ItemCount { get; set; }

	public void Init(int _count, Action<UIListItem, int> _callback)
	{
		RemoveAll();
		mCallback = _callback;
		ItemCount = _count;
		for (int i = 0; i < Math.Min(_count, VisibleCount); i++)
		{
			GameObject go = Instantiate(Template);
			go.transform.parent = Grid.transform;
			go.transform.localScale = Vector3.one;
			UIListItem item = new UIListItem { Target = go };
			if (mItems.Count > 0)
			{
				item.Prev = mItems[mItems.Count - 1];
				item.Prev.Next = item;
			}
			mItems.Add(item);
			item.SetIndex(i);
			_callback(item, i);
		}
	}

	public void SetTemplate(int _count)
	{
		ItemCount = _count;
	}

	public void RemoveItem(UIListItem _item)
	{
		int first = mItems.Count > 0 ? mItems[0].Index : 0;
		for (int i = 0; i < mItems.Count; i++)
		{
			int index = first + i;
			if (index < ItemCount)
			{
				mItems[i].SetIndex(index);
				mCallback(mItems[i], index);
			}
			else
			{
				mItems[i].Target.SetActive(false);
			}
		}
	}

	public void DragTo(int _first)
	{
		_first = Math.Max(0, Math.Min(_first, ItemCount - mItems.Count));
		for (int i = 0; i < mItems.Count; i++)
		{
			mItems[i].SetIndex(_first + i);
			mCallback(mItems[i], _first + i);
		}
		if (onDragFinished != null) onDragFinished();
	}

	public void RemoveAll()
	{
		foreach (UIListItem item in mItems)
		{
			item.Target.SetActive(false);
			Destroy(item.Target);
		}
		mItems.Clear();
		ItemCount = 0;
	}

	public void ResetPosition()
	{
		Grid.Reposition();
	}
}
