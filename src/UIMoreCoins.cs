/*
 * Runs the coin shop's in-app purchases through IABAndroid. onShow starts the billing service with
 * publicKey and onHide stops it, while static handlers added by registerListener receive the
 * billing events. A product click, when billing has been reported supported, freezes the screen
 * (buttons disabled, wait hint shown) and requests the product at the same index in productIDs.
 * The success, cancel and fail handlers record the result on the live instance and unfreeze it. On
 * success the matching gold is added and saved, ad-free is turned on, and the store and save-me
 * screens close their coin windows.
 */
using UnityEngine;
using System.Collections;

public class UIMoreCoins : MonoBehaviour
{
    public const string publicKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    public MyButton[] btPurchaseList;
    public MyButton btExit;
    public GUIText[] goldNumList;
    public GUIText[] dollarNumList;
    public GUITexture[] adFreeList;
    
    /// <summary>
    /// Parallel tables, where entry i gives the coins granted, the price shown and the product ID
    /// for button i. Index 2 shows 50000 and "$9.99" and requests "product_3". Start and LateUpdate
    /// index the label and product arrays by these positions, so those arrays need at least as many
    /// entries as the loops run.
    /// </summary>
    private static int[] gainGoldsCountList = new int[]{ 10000 , 25000 , 50000 , 125000 , 350000 , 800000 };
    private static float[] spendDollarList = new float[]{ 1.99f , 4.99f , 9.99f , 19.99f , 49.99f , 99.99f };
    private static string[] productIDs = new string[]{ "product_1" , "product_2" , "product_3" , "product_4" , "product_5" , "product_6" };
    
    private const int productsCount = 6;

    private bool isShow;
    
    /// <summary>
    /// Public and static, so it can be read without the instance. It is true from freeze() until
    /// unfreeze(), and onShow resets it.
    /// </summary>
    public static bool isFreeze = false;
    /// <summary>
    /// Set only by billingSupportedEvent, so purchase clicks do nothing until the service reports
    /// support. onShow clears it before each init.
    /// </summary>
    private static bool isBillingSupported = false;
    
    public const string waitHint_Normal = "Updating your coins... Please wait...";
    public const string waitHint_Success = "Succeeded!";
    public const string waitHint_Fail = "Failed!";
    public GameObject waitHintObject;
    public GUIText waitHintDescribe;

    public UIStore uiStore;
    public UISaveMe uiSaveMe;

    private const int PayResultType_Null = -1;
    private const int PayResultType_Success = 0;
    private const int PayResultType_Fail = 1;
    private const int PayResultType_Cancel = 2;
    /// <summary>
    /// Result of the last purchase callback. unfreeze reads it to choose between closing the coin
    /// windows and showing the feature view again.
    /// </summary>
    private int payResultType = PayResultType_Null;

    /// <summary>
    /// Assigned in Awake. The static billing handlers reach the screen only through this reference,
    /// and only while its GameObject is active.
    /// </summary>
    private static UIMoreCoins instance;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        for(int i=0;i<gainGoldsCountList.Length;i++)
        {
            goldNumList[i].text = gainGoldsCountList[i].ToString();
            // The price label uses float.ToString, so 1.99f shows as "$1.99".
            dollarNumList[i].text = "$"+spendDollarList[i].ToString();
        }
    }

    public void onShow()
    {
        // isShow makes repeated onShow or onHide calls do nothing, so billing is started and
        // stopped only once per showing.
        if(isShow)
        {
            return;
        }

        isFreeze = false;
        payResultType = PayResultType_Null;
        waitHintObject.SetActiveRecursively( false );
        
        isShow = true;

        isBillingSupported = false;
        
        IABAndroid.init( publicKey );
    }

    public void onHide()
    {
        if(!isShow)
        {
            return;
        }

        isShow = false;

        IABAndroid.stopBillingService();
    }

    void LateUpdate()
    {
        // Only the first clicked button in a frame is handled, and its flag is cleared even when
        // billing is unsupported, so that click is dropped. The flags of other clicked buttons
        // stay set for later frames.
        for( int i=0;i<btPurchaseList.Length; i++ )
        {
            if(btPurchaseList[i].isClick)
            {
                btPurchaseList[i].isClick = false;
                if( isBillingSupported )
                {
                    freeze();
                    IABAndroid.purchaseProduct( productIDs[i] );
                }
                break;
            }
        }
    }

    private void setButtonsEnable( bool enable )
    {
        if(enable)
        {
            for( int i=0;i<btPurchaseList.Length; i++ )
            {
                btPurchaseList[i].setState(ButtonState.Normal);
            }
        }
        else
        {
            for( int i=0;i<btPurchaseList.Length; i++ )
            {
                btPurchaseList[i].setState(ButtonState.Disable);
            }
        }
    }

    private void freeze()
    {
        // Repeated calls do nothing while the screen is already frozen.
        if(isFreeze)
        {
            return;
        }

        setButtonsEnable(false);
        btExit.setState( ButtonState.Disable );
        isFreeze = true;
        waitHintDescribe.text = waitHint_Normal;
        waitHintObject.SetActiveRecursively( true );
        GameController.hideFeatureView();
    }

    private void unfreeze()
    {
        if(!isFreeze)
        {
            return;
        }

        setButtonsEnable(true);
        btExit.setState( ButtonState.Normal );
        isFreeze = false;
        waitHintObject.SetActiveRecursively( false );

        // On success, the store and save-me coin windows are closed, each only if its reference is
        // assigned. On cancel or fail, the feature view is shown again.
        if(payResultType == PayResultType_Success)
        {
            if(uiStore)
            {
                uiStore.hideMoreCoinsWindow();
            }
            
            if(uiSaveMe)
            {
                uiSaveMe.hideMoreCoinsWindow();
            }
        }
        else
        {
            GameController.showFeatureView();
        }
    }

    /// <summary>
    /// Adds the static handlers to the billing manager's events. Calling this twice adds each
    /// handler twice, and each unregisterListener call removes one subscription.
    /// </summary>
    public static void registerListener()
    {
        // Listens to all the IAB events. Best way to have it persist over scene loads would be to make a unity game object, call this and set it to DontDestroyOnLoad
        IABAndroidManager.billingSupportedEvent += billingSupportedEvent;
        IABAndroidManager.purchaseSignatureVerifiedEvent += purchaseSignatureVerifiedEvent;
        IABAndroidManager.purchaseSucceededEvent += purchaseSucceededEvent;
        IABAndroidManager.purchaseCancelledEvent += purchaseCancelledEvent;
        IABAndroidManager.confirmationFailedEvent += confirmationFailedEvent;
        IABAndroidManager.purchaseRefundedEvent += purchaseRefundedEvent;
        IABAndroidManager.purchaseFailedEvent += purchaseFailedEvent;
        IABAndroidManager.transactionsRestoredEvent += transactionsRestoredEvent;
        IABAndroidManager.transactionRestoreFailedEvent += transactionRestoreFailedEvent;
    }

    public static void unregisterListener()
    {
        // Remove all event handlers
        IABAndroidManager.billingSupportedEvent -= billingSupportedEvent;
        IABAndroidManager.purchaseSignatureVerifiedEvent -= purchaseSignatureVerifiedEvent;
        IABAndroidManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        IABAndroidManager.purchaseCancelledEvent -= purchaseCancelledEvent;
        IABAndroidManager.confirmationFailedEvent -= confirmationFailedEvent;
        IABAndroidManager.purchaseRefundedEvent -= purchaseRefundedEvent;
        IABAndroidManager.purchaseFailedEvent -= purchaseFailedEvent;
        IABAndroidManager.transactionsRestoredEvent -= transactionsRestoredEvent;
        IABAndroidManager.transactionRestoreFailedEvent -= transactionRestoreFailedEvent;
    }

    static void billingSupportedEvent( bool isSupported )
    {
        Debug.Log("billingSupportedEvent: " + isSupported);
        isBillingSupported = isSupported;
    }

    static void purchaseSignatureVerifiedEvent( Hashtable payload )
    {
        string signedData = payload["signedData"].ToString();
        string signature = payload["signature"].ToString();

        Debug.Log("purchaseSignatureVerifiedEvent. signedData: " + signedData + ", signature: " + signature);
    }

    static void purchaseSucceededEvent( string productId , string developerPayload )
    {
        Debug.Log("purchaseSucceededEvent: " + productId + ", payload: " + developerPayload);

        // Looks up the product ID in order. An unknown ID leaves goldCount at 0, but saving,
        // notifications and the ad-free switch still run.
        int goldCount = 0;
        for(int i=0;i<productIDs.Length;i++)
        {
            if(productIDs[i] == productId)
            {
                goldCount = gainGoldsCountList[i];
                break;
            }
        }

        Debug.Log("jaltetor_debug: gain golds "+goldCount);
        // The gold is added to the stored amount and written out, then the event manager and
        // UIController are told of the change.
        GameData.saveGoldAmounts(GameData.goldAmounts+goldCount);
        GameData.saveData();
        EventManager.onSaveGoldUpdate();
        
        if(UIController.instance != null)
        {
            UIController.instance.onPurchaseSuccess(goldCount);
        }
        
        // The freeze is lifted only when the instance exists and its object is active.
        if(instance != null && instance.gameObject.active)
        {
            instance.payResultType = PayResultType_Success;
            instance.unfreeze();
        }
        
        // Any successful purchase turns on ad-free, both in the Android activity and in
        // GameController.isAdFree. This is skipped in debug mode or when ad-free is already on.
        if( !GameController.isDebugMode && !GameController.isAdFree )
        {
            GameController.currentActivity.Call( "internalSetAdFreeTrue" );
            GameController.isAdFree = true;
        }
    }

    static void purchaseCancelledEvent( string productId , string developerPayload )
    {
        Debug.Log("purchaseCancelledEvent: " + productId + ", payload: " + developerPayload);
        
        if(instance != null && instance.gameObject.active)
        {
            instance.payResultType = PayResultType_Cancel;
            instance.unfreeze();
        }
    }

    static void purchaseFailedEvent( string productId , string developerPayload )
    {
        Debug.Log("purchaseFailedEvent: " + productId + ", payload: " + developerPayload);
        
        if(instance != null && instance.gameObject.active)
        {
            instance.payResultType = PayResultType_Fail;
            instance.unfreeze();
        }
    }

    /// <summary>
    /// The handlers from here down only log their event.
    /// </summary>
    static void confirmationFailedEvent( string productId , string developerPayload )
    {
        Debug.Log("confirmationFailedEvent: " + productId + ", payload: " + developerPayload);
    }

    static void purchaseRefundedEvent( string productId , string developerPayload )
    {
        Debug.Log("purchaseRefundedEvent: " + productId + ", payload: " + developerPayload);
    }

    static void transactionsRestoredEvent()
    {
        Debug.Log("transactionsRestoredEvent");
    }

    static void transactionRestoreFailedEvent( string error )
    {
        Debug.Log("transactionRestoreFailedEvent: " + error);
    }
}
