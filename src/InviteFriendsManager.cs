/*
 * Invite screen. It shows progress toward the next invite tier and lists UserData.FRIENDS in a
 * recycling drag panel. Per-row picture materials are handled as in HelpFriend, but keyed by each
 * row's ListItem.Index and loaded from the friend's picture field. DeleteItem, called by a row
 * after a successful invite, removes the friend, shifts the materials down one index so later rows
 * keep their pictures, and resizes the panel. LoadPic runs again after every drag.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine.SceneManagement;

public class InviteFriendsManager : MonoBehaviour
{
	[SerializeField]
	UIDraggablePanel2	mDragPanel		= null;
	[SerializeField]
	UIGrid				mUIGrid			= null;
	[SerializeField]
	UILabel				mEmptyLabel		= null;
	[SerializeField]
	UILabel		mInvitedLabel	= null;
	
	[SerializeField]
	Texture2D			mBasePic		= null;
	
	List<InfoFriend>	mList;

	Dictionary<int, Material>	mPictures;
	Shader		mShaderPic;
	
	void Awake()
	{
		mPictures = new Dictionary<int, Material>();
		mShaderPic = Shader.Find("Unlit/Transparent Colored (AlphaClip)");
	}
	
	void Start()
	{
		int currCnt = AppGameData.mInfoUser.total_invite_count;
		// Tiers: up to 10 invites shows /10, 11 to 30 shows /30, above that /50, and the current
		// count is capped at 50. For example, 12 invites gives "(12/30)" and 70 gives "(50/50)".
		int maxCnt = currCnt;

		if( maxCnt <= 10 ) maxCnt = 10;
		else if( maxCnt <= 30 ) maxCnt = 30;
		else maxCnt = 50;
		
		if( currCnt >= 50 ) currCnt = 50;
		
			
		SystemLanguage lang = AppGameData.mSystemLanguage;
			Util.Log( "InviteFriendsManager Start syslang = " + lang.ToString() );
		
		if( lang == SystemLanguage.Spanish ) {
			mInvitedLabel.text = string.Format( "Invita a tus amigos para conseguir armas. ({0}/{1})", currCnt, maxCnt );
			}
		else if( lang == SystemLanguage.Korean ) {
			mInvitedLabel.text = string.Format( "친구 초대하고 무기얻자! ({0}/{1})", currCnt, maxCnt );
		}
		else {
			mInvitedLabel.text = string.Format( "Invite friends to get weapons. ({0}/{1})", currCnt, maxCnt );
		}
		
		// build friendlist
		mList = UserData.FRIENDS;
		
		// check list empty
		if( mList.Count > 0 )
		{
			mEmptyLabel.gameObject.SetActive( false );
		}
		else {
			if( lang == SystemLanguage.Spanish ) {
				mEmptyLabel.text = "No hay amigos para mostrar.";
			}
			else if( lang == SystemLanguage.Korean ) {
				mEmptyLabel.text = "보여줄 친구가 없습니다.";
			}
			else {
				mEmptyLabel.text = "There are no friends to display.";
			}
		}
		
		mDragPanel.onDragFinished = OnDragFinished;
		mDragPanel.Init( mList.Count, ( UIListItem item, int index ) => {
			InviteFriendsListItem widget = item.Target.GetComponent<InviteFriendsListItem>();
			widget.Set( this, index, mList[index] );
		});
		
		mUIGrid.Reposition();
		mDragPanel.ResetPosition();
		
		LoadPic();
	}
	
	void Update()
	{
		if( Input.GetKeyDown(KeyCode.Escape) ) SceneManager.LoadScene("Main");
	}
	
	void XButton()
	{
		SceneManager.LoadScene("Main");
	}
	
	public void DeleteItem( UIListItem _item )
	{
		int start = _item.Index;
		// The deleted row's material is destroyed before the shift overwrites its slot.
		if( mPictures.ContainsKey(start) ) Destroy( mPictures[start] );
		
		// The keys run from LoadPic's window start to max-1.
		int max = 0;
		// max is one past the largest key. Example: keys 0..8 and start 3 give max 9, so slots
		// 3..7 take the next index's material, and key 8 is removed.
		foreach( int key in mPictures.Keys ) max = Mathf.Max( max, key + 1 );
		for( int i = start; i < max-1; ++i ) {
			mPictures[i] = mPictures[i+1];
		}
		if( max >= 1 )
			mPictures.Remove( max-1 );
		
		// The friend is removed after the shift; ItemCount and SetTemplate resize the panel to the
		// new count before the row is dropped.
		mList.RemoveAt( start );
		mDragPanel.ItemCount = mList.Count;
		mDragPanel.SetTemplate( mList.Count );
		
		mDragPanel.RemoveItem( _item );
		
		// With fewer than four rows left, the panel is reset to its start and dragging is disabled
		// when the list fits.
		if( mList.Count < 4 ) {
			mDragPanel.ResetPosition();
			mDragPanel.disableDragIfFits = true;
		}
	}
	
	public void LoadPic()
	{
		Transform tr = mUIGrid.transform;
		int listCount = tr.childCount;
		int minIdx = int.MaxValue, maxIdx = 0;
		
		for( int i = 0; i < listCount; ++i ) {
			InviteFriendsListItem item = tr.GetChild(i).GetComponent<InviteFriendsListItem>();
			
			if( !item.gameObject.activeSelf ) continue;
			
			// The window is built from the list indexes of the active rows and widened by ten each
			// way, as in HelpFriend.
			if( item.ListItem.Index <= minIdx ) minIdx = item.ListItem.Index;
			if( item.ListItem.Index >= maxIdx ) maxIdx = item.ListItem.Index;
		}
		
		minIdx -= 10;
		if( minIdx <= 0 ) minIdx = 0;
		
		maxIdx += 10;
		if( maxIdx >= mList.Count-1 ) maxIdx = mList.Count-1;
		
		// Materials outside the window are destroyed.
		foreach( int i in new List<int>(mPictures.Keys) ) {
			if( i < minIdx || i > maxIdx ) {
				if(mPictures.ContainsKey(i)) {	
				Destroy( mPictures[i] );
				mPictures.Remove(i);
				}
			}
		}
		
		
		PictureManager manager = PictureManager.GetInstance();
		for( int i = minIdx; i <= maxIdx; ++i ) {
			if( !mPictures.ContainsKey(i) ) {
				mPictures.Add( i, new Material(mShaderPic) );
				mPictures[i].mainTexture = mBasePic;
				
				LoadPic( i );
			}
			else {
				SetPic( i );
			}
		}
	}
	
	void LoadPic( int _idx )
	{
		// Loads from the friend's picture field into the material at this index, then hands it to
		// the matching row.
		StartCoroutine( PictureManager.GetInstance().LoadTexture2D( mList[_idx].picture, mPictures[_idx], () => {
			SetPic( _idx );
		} ) );
	}
	
	void SetPic( int _idx )
	{
		Transform tr = mUIGrid.transform;
		int listCount = tr.childCount;
		for( int j = 0; j < listCount; ++j ) {
			InviteFriendsListItem item = tr.GetChild(j).GetComponent<InviteFriendsListItem>();
			if( !item.gameObject.activeSelf ) continue;
			// Rows are recycled, so the match is by ListItem.Index rather than by child position.
			if( item.ListItem.Index == _idx ) {
				item.SetPicture( mPictures[_idx] );
				break;
			}
		}
	}
	
	void OnDragFinished()
	{
		LoadPic();
	}
	
	/// <summary>
	/// Gets the texture.
	/// </summary>
	/// <returns>The texture.</returns>
	/// <param name="_idx">Index.</param>
	public Texture GetTexture(int _idx)
	{
		if( !mPictures.ContainsKey(_idx) ) return mBasePic;
		return mPictures[_idx].mainTexture;
	}	
}
