using UnityEngine;

using TapjoyUnity;

namespace SOLVITIX
{
/// <summary>
/// Single manager for the rewarded offer wall and the virtual currency calls. It outlives scene
/// loads.
/// </summary>
public class TapjoyMgr : MonoBehaviour 
{
	const string PLACEMENT_NAME = "Free Gem";

	#region Tapjoy SDK V11

	static TapjoyMgr			m_inst	= null;
	/// <summary>
	/// Uses the existing component if there is one in the scene. Otherwise it creates a new
	/// GameObject for it, so callers never get null.
	/// </summary>
	public static TapjoyMgr		Instance
	{
		get
		{
			if(m_inst == null)
			{
				m_inst = GameObject.FindObjectOfType<TapjoyMgr>();

				if(m_inst == null)
				{
					GameObject obj	= new GameObject("TapjoyMgr");
					m_inst			= obj.AddComponent<TapjoyMgr>();
				}
			}

			return m_inst;
		}
	}

	#endregion

	#region SDK V11

	private bool				IsConnected			{ get; set; }
	private bool				IsRequestShow		{ get; set; }
	/// <summary>
	/// True only after a successful connect, once the placement exists and the SDK reports content
	/// available.
	/// </summary>
	public bool					IsReady
	{
		get
		{
			if(!IsConnected || mPlacement == null)		return false;

			return mPlacement.IsContentAvailable();
		}
	}

	private TJPlacement			mPlacement;
	private System.Action		m_onClose;
	private System.Action<int, string>	m_onCurrency;

	/// <summary>
	/// Awake overwrites the static instance. If a second TapjoyMgr exists, the one that woke last
	/// becomes Instance.
	/// </summary>
	void Awake() 
	{
		m_inst	= this;
		DontDestroyOnLoad(gameObject);

		IsRequestShow = false;
	}

	//Subscribe to events in OnEnable.
	void OnEnable ()
	{
		Tapjoy.OnConnectSuccess				+= HandleConnectSuccess;
		Tapjoy.OnConnectFailure				+= HandleConnectFailure;

		// For Placept - These events won't fire until placement is initialized.
		TJPlacement.OnRequestSuccess		+= HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure		+= HandlePlacementRequestFailure;
		TJPlacement.OnContentReady			+= HandlePlacementContentReady;
		TJPlacement.OnContentShow			+= HandlePlacementContentShow;
		TJPlacement.OnContentDismiss		+= HandlePlacementContentDismiss;
		TJPlacement.OnPurchaseRequest		+= HandleOnPurchaseRequest;
		TJPlacement.OnRewardRequest			+= HandleOnRewardRequest;
		TJPlacement.OnVideoStart			+= HandleVideoStart;
		TJPlacement.OnVideoError			+= HandleVideoError;
		TJPlacement.OnVideoComplete			+= HandleVideoComplete;

		// For currency related call.
		Tapjoy.OnAwardCurrencyResponse					+= HandleAwardCurrencyResponse;
		Tapjoy.OnAwardCurrencyResponseFailure			+= HandleAwardCurrencyResponseFailure;
		Tapjoy.OnSpendCurrencyResponse					+= HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure			+= HandleSpendCurrencyResponseFailure;
		Tapjoy.OnGetCurrencyBalanceResponse				+= HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure		+= HandleGetCurrencyBalanceResponseFailure;
		Tapjoy.OnEarnedCurrency							+= HandleEarnedCurrency;
	}

	//Unsubscribe from events in OnDisable.
	void OnDisable ()
	{
		//Tapjoy
		Tapjoy.OnConnectSuccess				-= HandleConnectSuccess;
		Tapjoy.OnConnectFailure				-= HandleConnectFailure;

		// For Placept - These events won't fire until placement is initialized.
		TJPlacement.OnRequestSuccess		-= HandlePlacementRequestSuccess;
		TJPlacement.OnRequestFailure		-= HandlePlacementRequestFailure;
		TJPlacement.OnContentReady			-= HandlePlacementContentReady;
		TJPlacement.OnContentShow			-= HandlePlacementContentShow;
		TJPlacement.OnContentDismiss		-= HandlePlacementContentDismiss;
		TJPlacement.OnPurchaseRequest		-= HandleOnPurchaseRequest;
		TJPlacement.OnRewardRequest			-= HandleOnRewardRequest;
		TJPlacement.OnVideoStart			-= HandleVideoStart;
		TJPlacement.OnVideoError			-= HandleVideoError;
		TJPlacement.OnVideoComplete			-= HandleVideoComplete;

		// For currency related call.
		Tapjoy.OnAwardCurrencyResponse					-= HandleAwardCurrencyResponse;
		Tapjoy.OnAwardCurrencyResponseFailure			-= HandleAwardCurrencyResponseFailure;
		Tapjoy.OnSpendCurrencyResponse					-= HandleSpendCurrencyResponse;
		Tapjoy.OnSpendCurrencyResponseFailure			-= HandleSpendCurrencyResponseFailure;
		Tapjoy.OnGetCurrencyBalanceResponse				-= HandleGetCurrencyBalanceResponse;
		Tapjoy.OnGetCurrencyBalanceResponseFailure		-= HandleGetCurrencyBalanceResponseFailure;
		Tapjoy.OnEarnedCurrency							-= HandleEarnedCurrency;
	}

	//The handler that SDK will notify when SDK successfully connects.
	public void HandleConnectSuccess ()
	{
		// Each reconnect clears any pending show request and asks for fresh content. The placement
		// object is created once and then reused.
		IsConnected		= true;
		IsRequestShow	= false;

		if(mPlacement == null)	mPlacement	= TJPlacement.CreatePlacement(PLACEMENT_NAME);
		mPlacement.RequestContent();
	}

	//The handler that SDK will notify when SDK failed to connect.
	public void HandleConnectFailure ()
	{
		IsConnected		= false;
	}

	//The handler that SDK will notify when Placement object requested content from server successfully.
	public void HandlePlacementRequestSuccess (TJPlacement placement)
	{
	}

	//The handler that SDK will notify when Placement object failed to request.
	public void HandlePlacementRequestFailure (TJPlacement placement, string error)
	{
	}

	//The handler that SDK will notify when content of placement is available.
	public void HandlePlacementContentReady (TJPlacement placement)
	{
		// Content that arrives without a pending ShowOfferwall request stays cached rather than
		// being shown.
		if(placement.IsContentAvailable() == true && IsRequestShow)	placement.ShowContent();
	}

	//The handler that SDK will notify when content of placement will be shown.
	public void HandlePlacementContentShow (TJPlacement placement)
	{
	}

	//The handler that SDK will notify when content of placement dismissed.
	public void HandlePlacementContentDismiss (TJPlacement placement)
	{
		// The close callback is kept after firing. The next ShowOfferwall call replaces it.
		if(m_onClose != null)	m_onClose();
	}

	//The handler that SDK will notify when content of placement has unlock content feature.
	// - consumeable product
	private void HandleOnPurchaseRequest(TJPlacement placement, TJActionRequest request, string productId)
								{
									  // Marks the action request complete at once; no item is
									  // granted here.
									  request.Completed();
								}

	//The handler that SDK will notify when content of placement has unlock content feature.
	// - Non consumer product (ex Remove Ads). This can consume multiple times.
	private void HandleOnRewardRequest(TJPlacement placement, TJActionRequest request, string itemId, int quantity)
								{
									  request.Completed();
								}

	//The handler that SDK will notify on Award Currency get response
	public void HandleAwardCurrencyResponse (string currencyName, int balance)
	{
		// All currency responses go to the last callback stored. A new request made before an
		// earlier one answers takes over that earlier response.
		if(m_onCurrency != null)	m_onCurrency(balance, string.Empty);
	}

	//The handler that SDK will notify on Award Currency response failure.
	public void HandleAwardCurrencyResponseFailure (string error)
	{
		// On failure the callback gets a balance of 0 together with the error text. A non-empty
		// string means failure.
		if(m_onCurrency != null)	m_onCurrency(0, error);
	}

	//The handler that SDK will notify on Get Currency Blance response.
	public void HandleGetCurrencyBalanceResponse (string currencyName, int balance)
	{
		if(m_onCurrency != null)	m_onCurrency(balance, string.Empty);
	}

	//The handler that SDK will notify on Get Currency Balance response failure.
	public void HandleGetCurrencyBalanceResponseFailure (string error)
	{
		if(m_onCurrency != null)	m_onCurrency(0, error);
	}

	//The handler that SDK will notify on Spend Currency response.
	public void HandleSpendCurrencyResponse (string currencyName, int balance)
	{
		if(m_onCurrency != null)	m_onCurrency(balance, string.Empty);
	}

	//The handler that SDK will notify on Spend Currency response failure.
	public void HandleSpendCurrencyResponseFailure (string error)
	{
		if(m_onCurrency != null)	m_onCurrency(0, error);
	}

	//The handler that SDK will notify when currency gets earned.
	public void HandleEarnedCurrency (string currencyName, int amount)
	{
	}

	// 앱 내에서 광고를 보여준 후 광고를 성공적으로 보여주었는지 확인하는 곳
	public void HandleVideoStart(TJPlacement placement)
	{
  }
  public void HandleVideoError(TJPlacement placement, string message)
  {
    		// Video playback has error.
  }
  public void HandleVideoComplete(TJPlacement placement)
  {
    		// Video playback has completed.
  }

#endregion

	#region SDK V11.9

	public enum	eCATEGORY	{first_time_experience, retention};

	public void		Init()
	{
		// Safe to call repeatedly; it only connects if the SDK is not already connected.
		if(Tapjoy.IsConnected == false)	Tapjoy.Connect();
	}

	/// <summary>
	/// If not connected, _onClose runs at once so the caller can go on; nothing is shown.
	/// </summary>
	public void		ShowOfferwall(System.Action _onClose)
	{
		if(IsConnected == false || mPlacement == null)
		{
			if(_onClose != null)	_onClose();
			return;
		}

		m_onClose			= _onClose;
		// If content is not ready yet, this flag makes HandlePlacementContentReady show it when
		// the request completes.
		IsRequestShow		= true;

		if(mPlacement.IsContentReady())		mPlacement.ShowContent();
		else								mPlacement.RequestContent();
	}

	// 그냥 get currency
	public void		GetCurrency(System.Action<int, string> _callback)
	{
		// Not connected: the callback runs at once with 0 and "not connected", and no SDK call is
		// made.
		if(IsConnected == false)
		{
			if(_callback != null)		_callback(0, "not connected");
			return;
		}

		// The result comes back asynchronously through one of the currency response handlers.
		m_onCurrency	= _callback;
		Tapjoy.GetCurrencyBalance();
	}

	// 코인을 소모시키고 점수 받기
	public void		SpendCurrency(int _a, System.Action<int, string> _callback)
	{
		if(IsConnected == false)
		{
			if(_callback != null)		_callback(0, "not connected");
			return;
		}

		m_onCurrency	= _callback;
		// _a is the amount to spend. The callback receives the new balance.
		Tapjoy.SpendCurrency(_a);
	}

	// 코인을 추가한다
	public void		AwardCurrency(int _a, System.Action<int, string> _callback)
	{
		if(IsConnected == false)
		{
			if(_callback != null)		_callback(0, "not connected");
			return;
		}

		m_onCurrency	= _callback;
		// _a is the amount to add. The callback receives the new balance.
		Tapjoy.AwardCurrency(_a);
	}

	// 과금 분석
	public void		Purchase(string _productID, string _productName, long _price, string _campaignId)
	{
		// Nothing is tracked without a product ID. The price is always reported in KRW.
		if(string.IsNullOrEmpty(_productID))		return;

		Tapjoy.TrackPurchase(_productID, "KRW", _price, _campaignId);
	}

	/// <summary>
	/// Calls with an empty name, or on any platform other than Android, are ignored.
	/// </summary>
	public void		TrackEvent(string _category, string _name)
	{
		if(string.IsNullOrEmpty(_name))		return;

		// event SDK는 현재 Android만 지원중
		if(Application.platform == RuntimePlatform.Android)
		{
			Tapjoy.TrackEvent(_category, _name, 0L);
		}
	}

	public void		SetEnablePush(bool _enable)
	{
		if(Application.platform == RuntimePlatform.Android)
		{
			Tapjoy.SetPushNotificationDisabled(!_enable);
		}
	}
	#endregion
}
}
