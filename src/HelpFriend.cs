/*
 * Lists game friends that allow gifts and are not in cooldown in a recycling drag panel, and loads
 * profile pictures only for a window around the visible rows. LoadPic finds the lowest and highest
 * IDX among active grid items and widens that range by ten each way. It destroys materials outside
 * the range, and for each new index inside it creates a base-picture material and starts a
 * download. SetPic then hands the material to whichever active item shows that index. LoadPic runs
 * again after every drag, and GetTexture gives items the current picture or the base one.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class HelpFriend : MonoBehaviour
{
	[SerializeField]
	UIDraggablePanel2	mDragPanel	= null;
	[SerializeField]
	UIGrid		mUIGrid		= null;
	
	List<InfoFriend>	mList;

	[SerializeField]
	UILabel		mEmptyLabel	= null;
	
	[SerializeField]
	Texture2D mBasePic = null;
	
	Dictionary<int, Material>	mPictures;
	
	Shader		mShaderPic;

	void Awake()
	{
		mPictures = new Dictionary<int, Material>();
		mShaderPic = Shader.Find("Unlit/Transparent Colored (AlphaClip)");
	}
	
	void Start()
	{
		// build friend list.
		mList = new List<InfoFriend>();
		foreach( InfoFriend info in UserData.GAME_FRIENDS ) {
			// A filtered copy, so the indexes given to items refer to mList, not to
			// UserData.GAME_FRIENDS.
			if( info.allow_gift && !info.is_cooltime )
				mList.Add( info );
		}

		// check list empty
		if( mList.Count > 0 )
		{
			mEmptyLabel.gameObject.SetActive( false );
		}
		else {
			SystemLanguage lang = AppGameData.mSystemLanguage;
			Util.Log( "HelpFriend Start syslang = " + lang.ToString() );
			
			if( lang == SystemLanguage.Spanish ) {
				mEmptyLabel.text = "No hay amigos para mostrar.";
			}
			else if( lang == SystemLanguage.Korean ) {
				mEmptyLabel.text = "보여줄 친구가 없습니다";
			}
			else {
				mEmptyLabel.text = "There are no friends to display.";
			}
		}
		
		mDragPanel.onDragFinished = OnDragFinished;
		mDragPanel.Init( mList.Count, ( UIListItem item, int index ) => {
				GameHelpItem target = item.Target.GetComponent<GameHelpItem>();
			
				target.Set( this, mList[index], index );
		});
		
		mUIGrid.Reposition();
		mDragPanel.ResetPosition();
		
		// With fewer than seven entries, dragging is disabled when the list fits.
		if( mList.Count < 7 ) mDragPanel.disableDragIfFits = true;
		
		LoadPic();
	}
	
	void OnLevelWasLoaded(int _level)
	{
		// Pushes the loaded level index only when SceneMgr.Get does not already return it, so the
		// same level is not stacked twice.
		if( SceneMgr.Get() != _level ) SceneMgr.Push( _level );
	}
	
	void Update()
	{
		if( Input.GetKeyDown( KeyCode.Escape ) ) XButton();
	}
	
	void XButton()
	{
		SceneManager.LoadScene( SceneMgr.Pop() );
	}
	
	public void LoadPic()
	{
		Transform tr = mUIGrid.transform;
		int listCount = tr.childCount;
		int minIdx = int.MaxValue, maxIdx = 0;
		// 현재 활성화된 게임 도움 아이템만 검사
		for( int i = 0; i < listCount; ++i ) {
			GameHelpItem item = tr.GetChild(i).GetComponent<GameHelpItem>();
			
			if( !item.gameObject.activeSelf ) continue;

			if( item.IDX <= minIdx ) minIdx = item.IDX;
			if( item.IDX >= maxIdx ) maxIdx = item.IDX;
		}
		
		// Example: visible IDX 12..18 becomes 2..28, then is capped to 0 and mList.Count-1. With
		// an empty list maxIdx ends at -1, every stored material is released, and the load loop
		// does nothing.
		minIdx -= 10;
		if( minIdx <= 0 ) minIdx = 0;
		
		maxIdx += 10;
		if( maxIdx >= mList.Count-1 ) maxIdx = mList.Count-1;
		
		// 사용안하는 텍스쳐는 메모리에서 내림.
		foreach( int i in new List<int>(mPictures.Keys) ) {
			if( i < minIdx || i > maxIdx ) {
				if( mPictures.ContainsKey(i) ) {
					Destroy( mPictures[i] );
					mPictures.Remove(i);
				}
			}
		}

		PictureManager manager = PictureManager.GetInstance();
		for( int i = minIdx; i <= maxIdx; ++i ) {
			if( !mPictures.ContainsKey(i) ) {
				// The material is stored with the base picture first, so GetTexture and SetPic
				// have something to show while the download runs.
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
		// The download fills the material and then calls SetPic; if the row has scrolled away, no
		// active item matches and nothing is set.
		StartCoroutine( PictureManager.GetInstance().LoadPicture(mList[_idx].user_id, mPictures[_idx], () => {
			SetPic( _idx );
		} ) );
	}
	
	void SetPic( int _idx )
	{
		Transform tr = mUIGrid.transform;
		int listCount = tr.childCount;
		for( int j = 0; j < listCount; ++j ) {
			GameHelpItem item = tr.GetChild(j).GetComponent<GameHelpItem>();
			if( !item.gameObject.activeSelf ) continue;
			// Items are recycled, so the match is by IDX rather than by child position.
			if( item.IDX == _idx ) {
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
