/*
 * Gem purchase screen. Each Buy method passes an index into PIDS to GemBuy, which starts a store
 * purchase through DRARIRAInapp and, on success, posts the product id and purchase data to the
 * server for verification. The server's money value then becomes UserData.gem. The component is
 * disabled while a purchase is in flight so Escape does not leave the scene, and is enabled again
 * on failure or when the server answers.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class GemShopManager : MonoBehaviour
{
	string	mPID = string.Empty;
	public static readonly string PUBLIC_KEY = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";
	
	public static readonly string[]	PIDS	= new string[] {
		"kr.co.cytador.dinohunter_01",
		"kr.co.cytador.dinohunter_02",
		"kr.co.cytador.dinohunter_03",
		"kr.co.cytador.dinohunter_04",
		"kr.co.cytador.dinohunter_05",
		"kr.co.cytador.dinohunter_06",
	};
	

	
	void Update()
	{
		if( Input.GetKeyDown( KeyCode.Escape ) ) {
			SceneManager.LoadScene( SceneMgr.Get() );
		}
	}
	
	void Gem_X()
	{
		SceneManager.LoadScene( SceneMgr.Get() );
	}
	
	void Buy20()
	{ GemBuy(0); }
	
	void Buy65()
	{ GemBuy(1); }
	
	void Buy180()
	{ GemBuy(2); }
	
	void Buy390()
	{ GemBuy(3); }
	
	void Buy840()
	{ GemBuy(4); }
	
	void Buy1500()
	{ GemBuy(5); }
	
	void GemBuy(int _type)
	{
		// Kept in a field because NetVerification runs later from the purchase callback and needs
		// the same product id.
		mPID = PIDS[_type];
		this.enabled = false;
		Popup.GetInstance().ShowLoading();
		DRARIRAInapp.Instance.PurchaseProduct( true, PIDS[_type], (bool _ret) => {
			if(_ret) NetVerification();
			else {
				this.enabled = true;
				Popup.GetInstance().HideLoading();
			}});

	}
	
	void NetVerification()
	{
		WebManager.ClearParam();
		WebManager.AddParam( "product_id", mPID );
		WebManager.AddParam( "purchase_data", DRARIRAInapp.mPurchaseData );
		WebManager.POST( WebManager.eTYPE.iap_google, WebManager.PARAM_TO_STR,
		(string _json, Dictionary<string, object> _data) => {
			// The gem balance changes only when the response includes money; int.Parse throws on a
			// non-numeric value.
			if( _data.ContainsKey("money") )
				UserData.gem = int.Parse( _data["money"].ToString() );

			this.enabled = true;
			LevelDisplay.Refresh();
		} , () => {
			this.enabled = true;
		});
	}
}
