/*
 * Static stack of scene build indices for back navigation; Get returns -1 when empty, and Clear
 * leaves only scene 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class SceneMgr 
{
	private static List<int> mList = new List<int>();

	public static void Push(int _scene)
	{
		mList.Add(_scene);
	}
	public static int Pop()
	{
		mList.RemoveAt(mList.Count -1);
		return Get();
	}
	public static int Get()
	{
		if(mList.Count <= 0)
			return -1;

		return mList[mList.Count -1];
	}
	public static void Clear()
	{
		mList.Clear();
		mList.Add(1);
	}
}	
