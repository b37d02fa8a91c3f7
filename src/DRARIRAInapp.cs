/*
 * Wraps Google Play billing in a persistent singleton that turns the plugin's asynchronous events
 * into one result callback per purchase. Init either starts billing setup or, when billing is
 * already ready, queries the inventory; any owned purchases it finds are consumed and reported
 * through the consume callback. A purchase first queries its one product and consumes any
 * leftover, then launches the buy, whose success leads to a consume and then to the purchase
 * callback. The static state field tells each event handler which step it is answering. In the
 * editor no billing runs and purchases report success at once.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class DRARIRAInapp : MonoBehaviour
{
    /// <summary>
    /// NONE means no purchase is pending, INIT means the pre-purchase query or a leftover
    /// consumption is running, and READY means the buy has been launched and its consumption is
    /// awaited.
    /// </summary>
    enum ePURCHASE_STATE
    {
        NONE = 0,
        INIT,
        READY,
    };
    static ePURCHASE_STATE mPurchaseState;
    /// <summary>
    /// Called once per finished purchase and then set to null, so a later event cannot report the
    /// same purchase again.
    /// </summary>
    static System.Action<bool> mPurchaseCallback;    
    static System.Action<string> mConsumeCallback;    
    /// <summary>
    /// False until setup finishes; while it is false, PurchaseProduct does nothing and Init starts
    /// setup instead of a query.
    /// </summary>
    private static bool mIsReady;
    /// <summary>
    /// Decides whether consuming a leftover during INIT is followed by a fresh buy (true) or counts
    /// as the purchase succeeding (false).
    /// </summary>
    private static bool mRepurchasePossible;
    private static string[] mPIDS;
    public static DRARIRAInapp Instance
    {
        get
        {
            if (mInst == null)
            {
                GameObject _go = new GameObject("DRARIRAInapp");
                mInst = _go.AddComponent<DRARIRAInapp>();
            }
            return mInst;
        }
    }
    private static DRARIRAInapp mInst;        // 실제 핸들

    private static string mPID = string.Empty;
    /// <summary>
    /// Cleared at each PurchaseProduct call so that data from an earlier purchase does not carry
    /// over.
    /// </summary>
    public static string mPurchaseData = string.Empty;

    void Awake()
    {
        mInst = this;

        mPurchaseState = ePURCHASE_STATE.NONE;

        mIsReady = false;
        
        DontDestroyOnLoad(this);
    }

    /// <summary>
    /// Clears any pending purchase step; once billing is ready, a repeat call only re-queries the
    /// inventory so that owned purchases get consumed.
    /// </summary>
    public void Init(string _publicKey, string[] _PIDS, System.Action<string> _consumeCallback)
    {
        mPIDS = _PIDS;
        mConsumeCallback = _consumeCallback;

        mPurchaseState = ePURCHASE_STATE.NONE;

        if (mIsReady)
        {
            QueryInven(_PIDS);
        }
        else
        {
            InitInapp(_publicKey);
        }
    }

    /// <summary>
    /// On a device, setup answers later through billingSupportedEvent or billingNotSupportedEvent;
    /// the editor has no billing service, so setup completes at once.
    /// </summary>
    private void InitInapp(string _publicKey)
    {
        if (Application.isEditor)
        {
            InitInapp();
            return;
        }

        GoogleIAB.init(_publicKey);
    }

    private void InitInapp()
    {
        mIsReady = true;

        // Pipes errors and information to logic console in game
        GoogleIAB.enableLogging (false);

        // Enables auto verify signatures
        GoogleIAB.setAutoVerifySignatures (true);

        QueryInven(mPIDS);
    }

    private void QueryInven(string[] _PIDS)
    {
        GoogleIAB.queryInventory(_PIDS);
    }
    
    /// <summary>
    /// Only queries this product; the buy itself is launched from queryInventorySucceededEvent or
    /// consumePurchaseSucceededEvent. If billing is not ready, the call returns without calling
    /// _callback.
    /// </summary>
    public void PurchaseProduct(bool _repurchasePossible, string _pid, System.Action<bool> _callback)
    {
        mPurchaseData = string.Empty;

        if (Application.isEditor)
        {
            if (_callback != null)
                _callback(true);

            return;
        }

        mRepurchasePossible = _repurchasePossible;

        if (mIsReady)
        {
            mPurchaseState = ePURCHASE_STATE.INIT;

            mPID = _pid;
            mPurchaseCallback = _callback;

            string[] _PIDs = new string[] { _pid };
            GoogleIAB.queryInventory(_PIDs);
        }
    }

    void OnApplicationQuit()
    {
        GoogleIAB.unbindService();
    }
    
    #region Event handler

    /// <summary>
    /// Paired with OnDisable, so a disabled instance gets no plugin events and re-enabling
    /// subscribes each handler once.
    /// </summary>
    void OnEnable()
    {
        GoogleIABManager.billingSupportedEvent += billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent += billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent += purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent += consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent += consumePurchaseFailedEvent;
    }
    
    void OnDisable() 
    {
        GoogleIABManager.billingSupportedEvent -= billingSupportedEvent;
        GoogleIABManager.billingNotSupportedEvent -= billingNotSupportedEvent;
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseCompleteAwaitingVerificationEvent -= purchaseCompleteAwaitingVerificationEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
        GoogleIABManager.consumePurchaseSucceededEvent -= consumePurchaseSucceededEvent;
        GoogleIABManager.consumePurchaseFailedEvent -= consumePurchaseFailedEvent;
    }
    
    void billingSupportedEvent()
    {
        Util.Log("billingSupportedEvent");
        InitInapp();
    }
    
    void billingNotSupportedEvent( string error )
    {
        Util.Log("billingNotSupportedEvent: " + error);
    }
    
    /// <summary>
    /// Owned purchases take priority: while any exist, the buy waits for
    /// consumePurchaseSucceededEvent, and only an empty result lets an INIT purchase launch here.
    /// </summary>
    void queryInventorySucceededEvent( List<GooglePurchase> purchases, List<GoogleSkuInfo> skus )
    {
        Util.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count, skus.Count));

        // Game specific logic
        // If you are testing consumeable products in your app you may find it useful to consume each purchase immediately.
        // This will allow you to buy the same item multiple times and test upgrade scenarios.
        if (purchases.Count > 0)
        {
            for (int i = 0; i < purchases.Count; i++)
            {
                if (purchases[i].purchaseState == GooglePurchase.GooglePurchaseState.Purchased)
                    GoogleIAB.consumeProduct(purchases[i].productId);
            }
        }
        else 
        {
            if (mPurchaseState == ePURCHASE_STATE.INIT)
            {
                mPurchaseState = ePURCHASE_STATE.READY;
                GoogleIAB.purchaseProduct(mPID);
            }
        }
    }
    
    void queryInventoryFailedEvent( string error )
    {
        Util.Log("queryInventoryFailedEvent: " + error);

        // A failed query started by Init runs in the NONE state and is only logged.
        if (mPurchaseState == ePURCHASE_STATE.INIT)
        {
            mPurchaseState = ePURCHASE_STATE.NONE;

            if (mPurchaseCallback != null)
                mPurchaseCallback(false);

            mPurchaseCallback = null;
        }
    }
    
    void purchaseCompleteAwaitingVerificationEvent( string purchaseData, string signature )
    {
        Util.Log("purchaseCompleteAwaitingVerificationEvent. purchaseData: " + purchaseData + ", signature: " + signature);
        mPurchaseData = purchaseData;
    }
    
    void purchaseSucceededEvent( GooglePurchase purchase ) 
    {
        Util.Log("purchaseSucceededEvent: " + purchase);
        // You should consume the purchase here if it is consumable and record it with your backend
        GoogleIAB.consumeProduct(purchase.productId);
    }
    
    void purchaseFailedEvent( string error, int response ) 
    {
        Util.Log("purchaseFailedEvent: " + error);

        mPurchaseState = ePURCHASE_STATE.NONE;

        if (mPurchaseCallback != null)
            mPurchaseCallback(false);

        mPurchaseCallback = null;
    }
    
    void consumePurchaseSucceededEvent( GooglePurchase purchase )
    {
        Util.Log("consumePurchaseSucceededEvent: " + purchase);
        // You should record the purchase consumption here if it is a consumable.        
        if (mPurchaseState == ePURCHASE_STATE.INIT)         // 최초 구매
        {
            // send consume signal
            if (mConsumeCallback != null)
                mConsumeCallback(purchase.productId);

            // Example: buying product A finds an unconsumed A; after it is consumed, true here
            // launches a new buy of A, while false reports success for the leftover.
            if (mRepurchasePossible)
            {
                mPurchaseState = ePURCHASE_STATE.READY;
                GoogleIAB.purchaseProduct(mPID);
            }
            else
            {
                mPurchaseState = ePURCHASE_STATE.NONE;

                if (mPurchaseCallback != null)
                    mPurchaseCallback(true);

                mPurchaseCallback = null;
            }            
        }
        else if (mPurchaseState == ePURCHASE_STATE.READY)   // 재구매
        {
            // The launched buy has now been consumed, which is its last step; the consume callback
            // is not called for it.
            mPurchaseState = ePURCHASE_STATE.NONE;

            if (mPurchaseCallback != null)
                mPurchaseCallback(true);

            mPurchaseCallback = null;
        }
        else                                              // 최초 구매 상황에서 소모되지 않은 구매 건이 남아 있던 상황, 소모후 쿼리까지
        {
            if (mConsumeCallback != null)
                mConsumeCallback(purchase.productId);
        }
    }
    
    void consumePurchaseFailedEvent( string error ) 
    {
        Util.Log("consumePurchaseFailedEvent: " + error);

        // A failed consumption of a leftover in INIT or NONE is only logged and does not end the
        // purchase.
        if (mPurchaseState == ePURCHASE_STATE.READY)
        {
            mPurchaseState = ePURCHASE_STATE.NONE;

            if (mPurchaseCallback != null)
                mPurchaseCallback(false);
            mPurchaseCallback = null;
        }
    }

    #endregion    
}
