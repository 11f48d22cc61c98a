/*
 * Drives the game-over screen. show() fills the score, best score, distance and coin labels,
 * counts how many store entries the current gold can buy, and lays the panel out with or without
 * the save-me option depending on uiCtrl.hasUseLife. Update polls each MyButton's isClick flag
 * once per frame and clears it; it then restarts through the game controller, loads scene 2 with a
 * GameController.enterMode for the main menu or store, requests a share, or opens the save-me
 * flow. onEnterSaveMe disables every button around the save-me dialog, and onExitSaveMe enables
 * them again. After a revive, onExitSaveMe also hides this panel and resumes play.
 */
using UnityEngine;

public class UIGameOver : MonoBehaviour
{
    public UIController uiCtrl;
	
    /// <summary>
    /// These are Y positions, in viewport fractions, for the Retry/Main Menu/Store row and for the
    /// purchasable-count label. changeUI uses the SaveMe pair when the save-me button is shown and
    /// the UnSaveMe pair when it is hidden.
    /// </summary>
    private const float btPosYSaveMe = 0.325f;
    private const float btPosYUnSaveMe = 0.420f;
    private const float numCanBuy_PosY_SaveMe = 0.402f;
    private const float numCanBuy_PosY_UnSaveMe = 0.496f;
    public MyButton btRetry;
    public MyButton btMainMenu;
    public MyButton btStore;
    public MyButton btFacebook;
    public MyButton btSaveMe;
    public GUIText numScore;
    public GUIText numBestScore;
    public GUIText numDistance;
    public GUIText numCoins;
    public GUIText numCanBuyItemsCount;
    public GameObject windowObjectSaveMe;
    public GameObject windowObjectUnSaveMe;
    /// <summary>
    /// show() resets this flag to false, so the feature view is requested once per showing, on the
    /// first frame with no achievement hint displayed.
    /// </summary>
    private bool isShowFeatureView;
    public GameObject newBestObject;
	

    void Update()
    {
        // The back key acts like Main Menu, but it is ignored while the save-me dialog is active,
        // so it cannot leave the scene in the middle of that flow.
        if( Input.GetKeyDown( KeyCode.Escape ) && !uiCtrl.uiSaveMe.gameObject.active )
        {
            // Every feature-view call to the Android activity is skipped in debug mode or when the
            // game is ad-free.
            if( !GameController.isDebugMode && !GameController.isAdFree )
            {
                GameController.currentActivity.Call( "internalHideFeatureView" );
            }
            
            GameController.enterMode = GameController.EnterMode.UI_MainMenu;
            // Scene index 2 is loaded for both the main menu and the store; enterMode tells that
            // scene which screen to open. Unused assets are then unloaded and a collection is
            // forced.
            Application.LoadLevel( 2 );
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }
        
        // Waits until uiCtrl reports no achievement hint, then sets the flag so the show call
        // happens only once until show() runs again.
        if( !isShowFeatureView && !uiCtrl.isAchievementsHinting() )
        {
            isShowFeatureView = true;
            if( !GameController.isDebugMode && !GameController.isAdFree )
            {
                GameController.currentActivity.Call( "internalShowFeatureView" );
            }
        }

        if(btRetry.isClick)
        {
            // isClick is cleared before acting, so one click is handled only once; every button
            // below follows the same pattern.
            btRetry.isClick = false;
			
            uiCtrl.gameCtrl.retry();
        }

        if(btMainMenu.isClick)
        {
            btMainMenu.isClick = false;
      
            if( !GameController.isDebugMode && !GameController.isAdFree )
            {
                GameController.currentActivity.Call( "internalHideFeatureView" );
            }

            GameController.enterMode = GameController.EnterMode.UI_MainMenu;
            Application.LoadLevel( 2 );
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        if(btStore.isClick)
        {
            btStore.isClick = false;
            if( !GameController.isDebugMode && !GameController.isAdFree )
            {
                GameController.currentActivity.Call( "internalHideFeatureView" );
            }
            
            GameController.enterMode = GameController.EnterMode.UI_Store_Play;
            Application.LoadLevel( 2 );
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        if(btFacebook.isClick)
        {
            btFacebook.isClick = false;
			
            // Sharing is gated only by debug mode, not by ad-free, and passes the score truncated
            // to an int.
            if( !GameController.isDebugMode )
            {
                GameController.currentActivity.Call("internalShareFacebook" , "infinite", (int)UIPlaying.score);
            }
        }
		
        if(btSaveMe.isClick)
        {
            btSaveMe.isClick = false;
            uiCtrl.saveMe();
        }
    }
	
    public void show()
    {
        gameObject.SetActiveRecursively(true);
		
        // Score and distance are floats truncated by the int cast, so 1234.9 shows as 1234.
        numScore.text = ((int)UIPlaying.score).ToString();	
        numBestScore.text = GameData.getTopScore().ToString();	
        numDistance.text = ((int)RoadController.distance).ToString();	
        numCoins.text = UIPlaying.countCoins.ToString();
        
        if(uiCtrl.uiPlaying.isNewBest)
        {
            // With a new best the badge's animation plays; otherwise the badge is deactivated, and
            // hide() stops the animation.
            newBestObject.animation.Play();
        }
        else
        {
            newBestObject.SetActiveRecursively(false);
        }
        
        // Counts purchasable entries: every item whose price is at most the current gold, plus
        // every locked car (carLocks[i] true) that is affordable. Car index 0 is skipped because
        // the loop starts at 1. For example, 500 gold with item prices {300, 800} and one locked
        // car at 400 gives a count of 2.
        int count = 0;
        for(int i=0;i< UIStore.itemsPrice.Length;i++)
        {
            if( GameData.goldAmounts >= UIStore.itemsPrice[i] )
            {
                count ++;
            }
        }
        
        for(int i=1;i< UIStore.carsPrice.Length;i++)
        {
            if( GameData.goldAmounts >= UIStore.carsPrice[i] && GameData.carLocks[i] )
            {
                count ++;
            }
        }
        
        numCanBuyItemsCount.text = count.ToString();

        isShowFeatureView = false;
        // When hasUseLife is true the save-me option is not offered, so changeUI receives false
        // and switches to the layout without it.
        changeUI( !uiCtrl.hasUseLife );
    }
    
    public void hide()
    {
        gameObject.SetActiveRecursively(false);
        newBestObject.animation.Stop();
        if( !GameController.isDebugMode && !GameController.isAdFree )
        {
            GameController.currentActivity.Call( "internalHideFeatureView" );
        }
    }
    
    public void onEnterSaveMe()
    {
        setButtonsEnable(false);
    }
    
    /// <summary>
    /// isGameOver false means the player was revived: the panel closes, the current car is reborn,
    /// the play buttons return and the game-over sound stops. When it is true, the buttons are only
    /// re-enabled and this screen stays up.
    /// </summary>
    public void onExitSaveMe( bool isGameOver )
    {
        setButtonsEnable(true);
        
        if(!isGameOver)
        {
            hide();
            GameController.instance.carCtrl.currentCar.rebirth();
            uiCtrl.uiPlaying.showButtons();
            AudioController.stopSound( AudioName.GameOver );
        }
    }
    
    private void setButtonsEnable( bool enable )
    {
        if( !enable )
        {
            btRetry.setState(ButtonState.Disable);
            btMainMenu.setState(ButtonState.Disable);
            btStore.setState(ButtonState.Disable);
            btFacebook.setState(ButtonState.Disable);
            btSaveMe.setState(ButtonState.Disable);
        }
        else
        {
            btRetry.setState(ButtonState.Normal);
            btMainMenu.setState(ButtonState.Normal);
            btStore.setState(ButtonState.Normal);
            btFacebook.setState(ButtonState.Normal);
            btSaveMe.setState(ButtonState.Normal);
        }
    }
    
    /// <summary>
    /// With isSaveMe false, the save-me button and its window are hidden and the three buttons and
    /// the count label move to the UnSaveMe Y values. Otherwise the other window is hidden and the
    /// SaveMe Y values apply. Only Y changes; X and Z keep their scene values, and btFacebook is
    /// never moved.
    /// </summary>
    private void changeUI(bool isSaveMe)
    {
        if(!isSaveMe)
        {
            btSaveMe.gameObject.SetActiveRecursively(false);
            windowObjectSaveMe.SetActiveRecursively(false);
            
            Vector3 pos = btRetry.transform.position;
            btRetry.transform.position = new Vector3(pos.x,btPosYUnSaveMe,pos.z);
            pos = btMainMenu.transform.position;
            btMainMenu.transform.position = new Vector3(pos.x,btPosYUnSaveMe,pos.z);
            pos = btStore.transform.position;
            btStore.transform.position = new Vector3(pos.x,btPosYUnSaveMe,pos.z);
            
            pos = numCanBuyItemsCount.transform.position;
            numCanBuyItemsCount.transform.position = new Vector3(pos.x,numCanBuy_PosY_UnSaveMe,pos.z);
        }
        else
        {
            windowObjectUnSaveMe.SetActiveRecursively(false);
            
            Vector3 pos = btRetry.transform.position;
            btRetry.transform.position = new Vector3(pos.x,btPosYSaveMe,pos.z);
            pos = btMainMenu.transform.position;
            btMainMenu.transform.position = new Vector3(pos.x,btPosYSaveMe,pos.z);
            pos = btStore.transform.position;
            btStore.transform.position = new Vector3(pos.x,btPosYSaveMe,pos.z);
            
            pos = numCanBuyItemsCount.transform.position;
            numCanBuyItemsCount.transform.position = new Vector3(pos.x,numCanBuy_PosY_SaveMe,pos.z);
        }
    }
}
