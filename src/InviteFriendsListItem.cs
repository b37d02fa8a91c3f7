/*
 * One row of the Facebook invite list. Set fills the name, picture and invite button from an
 * InfoFriend. InviteButton confirms through a popup and sends a Facebook app request to that
 * friend, and InviteResult reports each returned recipient id to the game server. On the server
 * reply, the user's coin and invite counters are updated and the row is removed through
 * InviteFriendsManager.DeleteItem. The parent manager is disabled during these steps so its Escape
 * handling does not leave the scene.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;

public class InviteFriendsListItem : cUIScrollListBase
{
	public UILabel FBFriends;
	public UITexture FBFriendsTexture;
	
	[SerializeField]
    GameObject mInviteBTN;
	
	private string fName;
	private string fId;
	
	private InviteFriendsManager mParent;

	public string FriendsName
	{
		get { return fName; }
		set { fName = value;
			FBFriends.text = fName; }
	}

	public string FriendsId
	{
		get { return fId; }
		set { fId = value; }
	}
	
	public void Set( InviteFriendsManager _parent, int _idx, InfoFriend _data )
	{
		mParent = _parent;
		// A recycled row bound again to the same friend keeps its current picture and button;
		// mParent is still updated first.
		if( FriendsId == _data.user_id ) return;
			
		FriendsId = _data.user_id;
		FriendsName = _data.name;
		FBFriendsTexture.mainTexture = mParent.GetTexture( _idx );
		
		// The invite button is hidden for friends already marked as invited.
		mInviteBTN.SetActive( !_data.is_invite );
	}
	
	public void SetPicture( Material _mat )
	{
		FBFriendsTexture.mainTexture = _mat.mainTexture;
	}
	
	private void InviteButton()
    {
		mParent.enabled = false;
		// The second callback only re-enables the parent; the first one shows the loading popup
		// and sends the request.
		Popup.Show(Popup.MSG.INVITE, () => {
			Popup.GetInstance().ShowLoading();
			string[] to = new string[] { FriendsId };
			List<object> filters = new List<object>();
			filters.Add("app_non_users");
            Util.Log("Facebook Friends Id ============ " + this.FriendsId);
			FB.AppRequest("Come play with me!", to, null, null, null, string.Empty, "dinohunter", InviteResult );
		}, () => {
			mParent.enabled = true;
		} );
    }
	
	void InviteResult( IAppRequestResult result )
	{
		Util.Log( "=============================InviteResult result : " + result );
		
		Util.Log("Facebook result.RawResult ======= " + result.RawResult.ToString());
		
		if (result == null)
		{
			mParent.enabled = true;
			Popup.GetInstance().HideLoading();
			return;
		}
		
		if (!string.IsNullOrEmpty(result.Error))
		{
			Util.Log("Request Error");
			mParent.enabled = true;
			Popup.GetInstance().HideLoading();
			return;
		}

	    if (result.Cancelled)
		{
			Util.Log("Request cancelled");
			mParent.enabled = true;
			Popup.GetInstance().HideLoading();
			return;
		}

		if (!string.IsNullOrEmpty(result.RawResult))
		{
			Util.Log("Facebook result.RawResult ======= " + result.RawResult.ToString());

			var responseObject = Json.Deserialize(result.RawResult.ToString()) as Dictionary<string, object>;
			string to = (string)responseObject["to"];
			Util.Log("Facebook invited friends ========= " + to);
			
			// The "to" field is comma-separated, so each recipient gets its own server call.
			string[] inviteFriend = to.Split(new char[] { ',' });
			
			foreach( string friend in inviteFriend )
			{
				Util.Log("FBfriends ======================== " + friend);
				NetInviteGameServer(friend);
			}		
		}
		else
		{
			mParent.enabled = true;
			Popup.GetInstance().HideLoading();
		}
	}
	
	void NetInviteGameServer( string _facebookId )
	{
		// Stores this row's friend id in PlayerPrefs under the Facebook id returned by the
		// request.
		PlayerPrefs.SetString(_facebookId, FriendsId );
		mParent.enabled = false;
		WebManager.ClearParam();
		WebManager.AddParam( "friend_type", "facebook" );
		WebManager.AddParam( "friend_id", _facebookId );
		WebManager.POST( WebManager.eTYPE.invite,
			WebManager.PARAM_TO_STR, NetInviteGameServerCall, () => {
				mParent.enabled = true;
		} );
	}
	
	void NetInviteGameServerCall( string _json, Dictionary<string, object> _data )
	{
		mParent.enabled = true;
		// Values are taken as the server returns them; a missing key throws here, after the parent
		// has already been enabled.
		UserData.meat = int.Parse( _data["coin"].ToString() );
		AppGameData.mInfoUser.today_invite_count = int.Parse( _data["today_invite_count"].ToString() );
		AppGameData.mInfoUser.total_invite_count = int.Parse( _data["total_invite_count"].ToString() );
		AppGameData.mInfoUser.inbox_count = int.Parse (_data["inbox_count"].ToString() );

		LevelDisplay.Refresh();

		// 버튼이 지워진 채로 보이게 수정
		mInviteBTN.SetActive( false );
		// ListItem is the recycled list slot from cUIScrollListBase; the manager uses its Index to
		// drop the friend and shift the pictures.
		mParent.DeleteItem( ListItem );
	}
}
