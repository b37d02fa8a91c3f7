/*
 * One row of a scroll-list ranking. It takes a friend's ranking entry and shows the name, score, a
 * medal or rank number, the best-weapon sprite and the picture. Each property setter writes
 * straight into its UI widget, so assigning a value is how the row's display updates. Set fills
 * all of them from one entry and gets the picture from the owning ranking screen.
 */
using UnityEngine;

public class GameRankItem : cUIScrollListBase
{
    public UISprite sRank;
    public UILabel lName;
    public UILabel lScore;
    public UITexture tPic;
    public UISprite spBackground;
    public UISprite btnImg;
    public UILabel lRank;
    public UISprite mWeapon;
    protected int rank;
    protected string userName;
    protected int score;
    protected string facebookId;
    protected string picUrl;
    protected bool isMine;
    public string UserId;
    private HunterRanking mParent = null;
    private const string no_score = "NO SCORE";

    private string Name
    {
        get { return userName; }
        set
        {
            userName = value;
            lName.text = value;
        }
    }

    public int Score
    {
        set
        {
            score = value;
            // -1 shows the no-score text, and any other value at or below zero shows "0". The
            // separate zero branch matters because the "#,###" format prints nothing for 0. A
            // score of 1234567 shows as "1,234,567".
            if (value == -1)
            {
                lScore.text = no_score;
            }
            else if (value <= 0)
            {
                lScore.text = "0";
            }
            else
            {
                lScore.text = value.ToString("#,###");
            }
        }
    }

    public string FacebookId
    {
        get { return facebookId; }
        set
        {
            facebookId = value;
        }
    }

    public int Rank
    {
        get { return rank; }
        set
        {
            rank = value;
            lRank.text = string.Empty;
            // A recycled item may have hidden the sprite for a rank above 3.
            if (rank <= 3)
            {
                sRank.gameObject.SetActive(true);
                // Ranks 1 to 3 pick a medal sprite by name: rank 2 gives "ranking_medal02".
                sRank.spriteName = "ranking_medal0" + rank;
            }
            else
            {
                sRank.gameObject.SetActive(false);
                lRank.text = rank.ToString();
            }
        }
    }

    public int IDX
    {
        get; set;
    }

    public void Set(HunterRanking _parent, InfoFriend _data, int _idx)
    {
        mParent = _parent;
        // If this item already shows the same user, it keeps its current display and skips the
        // refresh, though mParent is still updated.
        if (FacebookId == _data.user_id)
        {
            return;
        }
        Name = _data.name;
        Score = _data.score;
        FacebookId = _data.user_id;
        Rank = _data.rank;
        mWeapon.spriteName = "wp_" + _data.best_weapon_id;
        IDX = _idx;

        // Unity's bool check skips a missing or destroyed parent. The texture is looked up on the
        // parent by list index.
        if (_parent)
        {
            tPic.mainTexture = _parent.GetTexture(_idx);
        }
    }

    public void SetPicture(Material _mat)
    {
        tPic.mainTexture = _mat.mainTexture;
    }
}
