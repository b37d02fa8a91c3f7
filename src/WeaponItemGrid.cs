/*
 * Creates 20 weapon cells from a prefab during Awake and lays them out in the grid. Init then
 * fills the cell at array slot i with weapon index i.
 */
using UnityEngine;

public class WeaponItemGrid : MonoBehaviour {

	public GameObject WItems;
	
	private UIGrid mUIGrid;
	private WeaponItem[] mItemList;

	void Awake()
	{
		mUIGrid = GetComponent<UIGrid>();
		
		mItemList = new WeaponItem[20];
		
		// The loop runs in reverse, but mItemList[i] still holds the cell used for weapon index i.
		for (int i=19; i>=0; i--) 
		{
			GameObject _go = Instantiate(WItems, new Vector3(0,0,0), Quaternion.identity) as GameObject;
			_go.transform.parent = this.transform;
			_go.transform.localScale = Vector3.one;
			_go.transform.localPosition = Vector3.zero;
			mItemList[i] = _go.GetComponent<WeaponItem>();
		}
		
		// Lays out the grid once, after all 20 cells have been parented under it.
		mUIGrid.Reposition();
	}
	
	public void Init(WeaponPanel _parent)
	{
		for (int i=19; i>=0; i--) 
		{
			mItemList[i].Init(_parent, i);
		}
	}
}
