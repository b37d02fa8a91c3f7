/*
 * Shows the friend ranking from AppGameData.mRank in a draggable panel, or a Spanish, Korean or
 * English "no friends" message when the list is empty. Profile pictures load lazily. After setup
 * and after each drag ends, LoadPic finds the index range of the active rows and widens it by 10
 * on each side. It then destroys cached materials outside that range and starts loads for new
 * indices inside it. Materials are keyed by rank-list index, and SetPic hands one to whichever
 * active row shows that index. Escape loads the scene popped from SceneMgr.
 */
using UnityEngine;
using System.Collections.Generic;

public class HunterRanking : MonoBehaviour
{
	#region [Inspector]

	[SerializeField] UIDraggablePanel2 mDragPanel;
	[SerializeField] UIGrid mUIGrid;
	[SerializeField] UILabel mEmptyLabel;

	[SerializeField] Texture2D mBasePic;

	#endregion

	#region [ Field ]

	List<InfoFriend> mList;

	/// <summary>
	/// Materials keyed by rank-list index; each starts with mBasePic as its texture until its
	/// picture load finishes.
	/// </summary>
	Dictionary<int, Material> mPictures;
	Shader mShaderPic;

	#endregion

	#region [MonoBehaviour]

	void Awake()
	{
		mPictures = new Dictionary<int, Material>();
		mShaderPic = Shader.Find("Unlit/Transparent Colored (AlphaClip)");
	}
	void Start()
	{
		mList = AppGameData.mRank;
        if (mList.Count > 0)
        {
            mEmptyLabel.gameObject.SetActive(false);
        }
        else
        {
            var lang = AppGameData.mSystemLanguage;
            Util.Log("HunterRanking Start syslang = " + lang.ToString());
            if (SystemLanguage.Spanish == lang)
            {
                mEmptyLabel.text = "No hay amigos para mostrar.";
            }
            else if (SystemLanguage.Korean == lang)
            {
                mEmptyLabel.text = "보여줄 친구가 없습니다.";
            }
            else
            {
                mEmptyLabel.text = "There are no friends to display.";
            }
        }

		mDragPanel.onDragFinished = OnDragFinished;

		// The callback binds a row to the list entry at the given index, so a row's IDX tells
		// which entry it currently shows.
		mDragPanel.Init(mList.Count, (item, index) =>
		{
			GameRankItem it = item.Target.GetComponent<GameRankItem>();
			it.Set(this, mList[index], index);
		});

		mUIGrid.Reposition();
		mDragPanel.ResetPosition();

		if(UserData.GAME_FRIENDS.Count < 7)
		{
			mDragPanel.disableDragIfFits = true;
		}
		LoadPic();
	}
	
	/// <summary>
	/// Records the loaded scene on SceneMgr's stack unless it is already on top, so XButton can pop
	/// back to the previous one.
	/// </summary>
	void OnLevelWasLoaded(int _level)
	{
		if(SceneMgr.Get() != _level)
		{
			SceneMgr.Push(_level);
		}	
	}
	void Update ()
	{
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			XButton();
		}
	}
	#endregion

	#region [ XButton]

	void XButton()
	{
		UnityEngine.SceneManagement.SceneManager.LoadScene(SceneMgr.Pop());
	}
	#endregion

	#region [ Load Pic ]

	public void LoadPic()
	{
		Transform tr = mUIGrid.transform;
		int len = tr.childCount;

		int min = int.MaxValue;
		int max = 0;

		for(int i=0;i<len;i++)
		{
			GameRankItem it = tr.GetChild(i).GetComponent<GameRankItem>();
			if (!it.gameObject.activeSelf)
				continue;

			if(it.IDX <= min)
			{
				min = it.IDX;
			}

			if(it.IDX >= max)
			{
				max = it.IDX;
			}
		}

		// Example: active rows show 25..31 with 40 entries, giving min 15 and max 41, which is
		// clamped to 39.
		min -= 10;
		if(min <= 0)
			min = 0;

		max += 10;
		if(max >= mList.Count -1)
			max = mList.Count -1;
			

		// The keys are copied first so entries can be removed while looping.
		foreach(int i in new List<int>(mPictures.Keys))
		{
			if(i< min || i> max)
			{
				// Materials are destroyed explicitly; removing them from the dictionary alone
				// would not free them.
				GameObject.Destroy(mPictures[i]);
				mPictures.Remove(i);
			}
		}

		PictureManager mgr = PictureManager.GetInstance();

		for(int i=min; i<=max; i++)
		{
			if(!mPictures.ContainsKey(i))
			{
				mPictures.Add(i, new Material(mShaderPic));

				mPictures[i].mainTexture = mBasePic;
				// The row shows the placeholder until the coroutine finishes and its callback
				// calls SetPic.
				LoadPic(i);
			}
			else
			{
				// For a cached index, this reapplies the material to the row now showing it.
				SetPic(i);
			}
		}
	}

	void LoadPic(int _idx)
	{
		StartCoroutine(PictureManager.GetInstance().LoadPicture(mList[_idx].user_id, mPictures[_idx], () => {
				SetPic(_idx);
			}));
	}
	void SetPic(int _idx)
	{		
		Transform tr = mUIGrid.transform;
		int len = tr.childCount;

		for(int i=0;i<len;i++)
		{
			GameRankItem it = tr.GetChild(i).GetComponent<GameRankItem>();
			if (!it.gameObject.activeSelf)
				continue;

			if(it.IDX == _idx)
			{
				// Only the first matching active row is updated; if none shows the index, the
				// material just stays cached.
				it.SetPicture(mPictures[_idx]);
				break;
			}
		}
	}
	#endregion

	#region [ UIListDraggable ]

	void OnDragFinished()
	{
		LoadPic();
	}

	#endregion

	#region [ Getter ]

	/// <summary>
	/// Falls back to the placeholder when no material exists for that index.
	/// </summary>
	public Texture GetTexture(int _idx)
	{
		if(!mPictures.ContainsKey(_idx))
			return mBasePic;

		return mPictures[_idx].mainTexture;
	}

	#endregion
}
