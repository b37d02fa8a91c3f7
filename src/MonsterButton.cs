/*
 * One stage button on the map. Its index sets the sprite, draw depth and collider size, and stages
 * beyond the player's progress are hidden. A click requests that stage's ranking and keeps only
 * the player and game friends currently on the stage. It numbers them into AppGameData.mRank and
 * opens the Ranking scene.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class MonsterButton : MonoBehaviour
{
    /// <summary>
    /// Shape of the stage_rank reply that JsonMapper fills; only the ranks array is read.
    /// </summary>
    private struct Response
    {
        public InfoFriend[] ranks;
    }

    [SerializeField]
    private UISprite mSprite;
    private int mIDX;

    private MainManager mParent;

    public int IDX
    {
        get { return mIDX; }
        set
        {
            mIDX = value;
            // IDX 0 gives "mm_01" and depth 1, and IDX 11 gives "mm_12" and depth 12, so later
            // stages draw above earlier ones.
            mSprite.spriteName = string.Format("mm_{0:00}", value + 1);
            mSprite.MakePixelPerfect();
            mSprite.depth = value + 1;

            // Read after MakePixelPerfect so the click area follows the sprite's new size.
            GetComponent<BoxCollider>().size = mSprite.transform.localScale;
            // With UserData.stage 3, indices 0 to 2 stay visible and later ones become fully
            // transparent.
            if(mIDX >= UserData.stage)
            {
                mSprite.color = new Color(1, 1, 1, 0);
            }
        }
    }

    public void Init(MainManager _parent, int _idx)
    {
        mParent = _parent;
        IDX = _idx;
    }

    private void ClickMonster()
    {
        mParent.enabled = false;
        WebManager.ClearParam();
        WebManager.AddParam("stage", (IDX+1));
        WebManager.POST(WebManager.eTYPE.stage_rank, WebManager.PARAM_TO_STR, delegate (string _json, Dictionary<string, object> _data) {
            Response _response = JsonMapper.ToObject<Response>(_json);

            int _number = IDX + 1;
            AppGameData.mRank.Clear();
            // Ranks count only the kept entries, in server order. For [friend on this stage, other
            // user, me on this stage] the kept entries get ranks 1 and 2.
            int _rank = 1;
            foreach (InfoFriend _user in _response.ranks)
            {
                InfoFriend _info = new InfoFriend();
                if(_user.user_id == UserData.userId)
                {
                    //내 정보
                    if(UserData.stage == _number)
                    {
                        _info = _user;
                        _info.rank = _rank;
                        _info.best_weapon_id = _user.best_weapon_id;
                        AppGameData.mRank.Add(_info);
                        ++_rank;
                    }
                }
                else
                {
                    foreach (InfoFriend _friend in UserData.GAME_FRIENDS)
                    {
                        if(_user.user_id == _friend.user_id )
                        {
                            if(_friend.stage == _number)
                            {
                                _info = _user;
                                _info.rank = _rank;
                                _info.best_weapon_id = _user.best_weapon_id;
                                AppGameData.mRank.Add(_info);
                                ++_rank;
                            }
                        }
                    }
                }
            }
            UnityEngine.SceneManagement.SceneManager.LoadScene("Ranking");
        }
        , delegate () {
            // On failure the map is re-enabled so input works again.
            mParent.enabled = true;
        });
    }
}
