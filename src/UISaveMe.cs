/*
 * Runs the "save me" popup that appears when the car is wrecked, offering to spend a Life item or
 * buy one with coins before play continues. show() resets the per-visit state and opens the Yeah
 * window if a Life is owned, otherwise the Buy window; Update polls button click flags and the
 * Escape key every frame. Every exit path sets isGameOver and calls hide(). When an animation is
 * attached, hide() plays the move-out and waitFuncMoveOut then either ends the game or revives the
 * current car, so isGameOver must be set before hide() runs.
 */
using UnityEngine;
using System.Collections;

public class UISaveMe : MonoBehaviour
{
    public UIController uiCtrl;
    public UIMoreCoins uiMoreCoins;
    public GameObject windowYeahObject;
    public GameObject windowBuyObject;
    public GameObject windowMoreCoinsObject;
    public GameObject dialogHintBuy;
	
	public MyButton btYeah;
	public MyButton btExit_Yeah;
	public MyButton btBuy;
	public MyButton btExit_Buy;
    public MyButton btExit_MoreCoins;
	public MyButton btYes;
	public MyButton btNo;
	
	public GameObject countDownHintObject;
	public GUIText countDownNum;
	
	public GUIText buyWindowDescribe;
	public GUIText yeahWindowDescribe;
	
	/// <summary>
	/// Delays in seconds: timeToHide seeds countDownTime and the auto-hide wait, and the two move
	/// times are how long the coroutines wait after starting an animation.
	/// </summary>
	private const float timeToHide = 5.0f;
	private const float timeMoveIn = 0.5f;
	private const float timeMoveOut = 0.5f;
	
	private float countDownTime;
	private bool isGameOver;   //标记要保存，还是要结束游戏
	private bool isUserOperated = false;  //标记是否玩家操作音符
	
	/// <summary>
	/// Window ids for currentWindow; show() resets it to windowNone so its first showWindow call is
	/// never skipped by the same-window check.
	/// </summary>
	private const int windowNone = -1;
	private const int windowYeahFlag = 0;
    private const int windowBuyFlag = 1;
    private const int windowMoreCoinsFlag = 2;
    private int currentWindow = windowNone;
	
	//隐藏金币窗口
    public void hideMoreCoinsWindow()
    {
        // Returns from the More Coins overlay to the plain Buy window, which also re-enables the
        // buttons and reloads the coin count.
        showWindow(windowBuyFlag);               
    }
	   
	//更新商店界面的金币数
    public void updateCoins()
    {
        updateBuyWindowDescribe(GameData.goldAmounts);
    }
	
	private void updateBuyWindowDescribe(int countCoins)
	{
		buyWindowDescribe.text = "You have " + countCoins.ToString() + " coin(s)";
	}
	
	private void updateYeahWindowDescribe(int countLife)
	{
		yeahWindowDescribe.text = "You have " + countLife.ToString() + " item(s)";
	}
		
	void Update()
	{
		//收到返回键
        if (Input.GetKeyDown(KeyCode.Escape))
		{
			isUserOperated = true;
			// Escape is handled in priority order: leave the More Coins overlay (unless
			// UIMoreCoins is frozen), then close the not-enough-coins dialog, and only then give
			// up.
			if(currentWindow == windowMoreCoinsFlag)
            {
                if (!UIMoreCoins.isFreeze)
                {
                    showWindow(windowBuyFlag);
                }
            }
			else if(dialogHintBuy.active)
			{
				dialogHintBuy.SetActiveRecursively(false);
            	setButtonsEnable(true);
			}
			else if(!animation || !animation.IsPlaying("SaveMe_MoveOut")) {
				// Escape with no sub-window open counts as giving up; during the move-out the
				// outcome is already chosen.
				isGameOver = true;
				hide();
			}
        }
		
		//点击Yeah
		if(btYeah.isClick)
		{
			btYeah.isClick = false;
			isUserOperated = true;
			
			isGameOver = false;
			// The Life is spent straight away; the car revives only when the move-out coroutine
			// sees isGameOver false.
			GameController.instance.gameProp.useProp(GameProp.Type.Life);        
			hide();
		}
		
		//点击Buy
		if(btBuy.isClick)
		{
			btBuy.isClick = false;
			isUserOperated = true;
			// A Life costs itemsPrice[2], read from the store table: with 3000 coins and a price
			// of 2500, one Life is bought, 500 is saved and the Life is used at once.
			if(GameData.goldAmounts >= UIStore.itemsPrice[2])
			{
				isGameOver = false;
				GameController.instance.gameProp.buyProp(GameProp.Type.Life,1);
                // Gold is saved here right away, whereas UIStore only lowers the in-memory amount
                // and saves later.
                GameData.saveGoldAmounts(GameData.goldAmounts-UIStore.itemsPrice[2]);
				GameController.instance.gameProp.useProp(GameProp.Type.Life);      				
				hide();                
			}
			else {
				// Too few coins opens the hint dialog and disables the four main buttons until Yes
				// or No is chosen.
				dialogHintBuy.SetActiveRecursively(true);
            	setButtonsEnable(false);
			}
			// The countdown hint is hidden whether or not the purchase went through.
			countDownHintObject.SetActiveRecursively(false);
		}
		
		//点击Exit_Yeah
		if(btExit_Yeah.isClick)
		{
			btExit_Yeah.isClick = false;
			isUserOperated = true;
			isGameOver = true;
			hide();
		}
		
		//点击Exit_Buy
		if(btExit_Buy.isClick)
		{
			btExit_Buy.isClick = false;
			isUserOperated = true;
			isGameOver = true;
			hide();
		}
        
        //点击Exit_MoreCoins
        if (btExit_MoreCoins.isClick)
        {
            btExit_MoreCoins.isClick = false;
			isUserOperated = true;
            
            showWindow(windowBuyFlag);
        }
		
		//点击Yes
		if(btYes.isClick)
		{
			btYes.isClick = false;
			
			dialogHintBuy.SetActiveRecursively(false);
            
            // Yes leads to the More Coins overlay, which leaves the buttons disabled; No
            // re-enables them.
            showWindow(windowMoreCoinsFlag);
		}
		
		//点击No
		if(btNo.isClick)
		{
			btNo.isClick = false;
			
			dialogHintBuy.SetActiveRecursively(false);
            setButtonsEnable(true);
		}
	}
	
	/// <summary>
	/// Returns early when the requested window is already current, so repeated calls don't re-run
	/// onHide/onShow or refresh the text.
	/// </summary>
	public void showWindow(int newWindow)
	{   
		if(newWindow == currentWindow)
		{
			return;
		}
		
		currentWindow = newWindow;
		
		switch (newWindow) 
		{
			case windowYeahFlag: 
				windowYeahObject.SetActiveRecursively(true);
				windowBuyObject.SetActiveRecursively(false);
				windowMoreCoinsObject.SetActiveRecursively(false);
			
				setButtonsEnable(true);
                
                uiMoreCoins.onHide();
				
				updateYeahWindowDescribe(GameProp.instance.getPropAmounts(GameProp.Type.Life));
				break;
			
			case windowBuyFlag: 
				windowYeahObject.SetActiveRecursively(false);
				windowBuyObject.SetActiveRecursively(true);
				windowMoreCoinsObject.SetActiveRecursively(false);
			
				setButtonsEnable(true);
                
                uiMoreCoins.onHide();
				
				updateBuyWindowDescribe(GameData.goldAmounts);
				break;
            
            // The More Coins case keeps the Buy window active underneath and disables the main
            // buttons while the overlay is open.
            case windowMoreCoinsFlag: 
				windowYeahObject.SetActiveRecursively(false);
				windowBuyObject.SetActiveRecursively(true);
				windowMoreCoinsObject.SetActiveRecursively(true);
			
				setButtonsEnable(false);
				
                uiMoreCoins.onShow();
				break;
		}
	}
	
	/// <summary>
	/// Covers only the Yeah, Buy and two exit buttons; Yes, No and the More Coins exit stay usable
	/// while these are off.
	/// </summary>
	private void setButtonsEnable(bool enable)
	{
		if(!enable)
		{
			btYeah.setState(ButtonState.Disable);
			btExit_Yeah.setState(ButtonState.Disable);
			btBuy.setState(ButtonState.Disable);
			btExit_Buy.setState(ButtonState.Disable);
		}
		else {
			btYeah.setState(ButtonState.Normal);
			btExit_Yeah.setState(ButtonState.Normal);
			btBuy.setState(ButtonState.Normal);
			btExit_Buy.setState(ButtonState.Normal);
		}
	}
	
	public void show()
	{
		gameObject.SetActiveRecursively(true);
		countDownHintObject.SetActiveRecursively(false);
		
		// countDownTime and isUserOperated are reset on each show so values from the previous
		// crash don't carry over.
		countDownTime = timeToHide;
		isUserOperated = false;
		
		currentWindow = windowNone;
		
		//如果为空，强制进入Buy界面
		
		if(GameController.instance.gameProp.hasProp(GameProp.Type.Life))
		{
			showWindow(windowYeahFlag);
		}
		else {
			showWindow(windowBuyFlag);
		}
		
		dialogHintBuy.SetActiveRecursively(false);
		
		// showWindow has already set the buttons to Normal, so Yeah and its exit are disabled
		// after it and re-enabled by waitFuncMoveIn once the move-in has had time to play.
		if(animation)
		{
			btYeah.state = ButtonState.Disable;
			btExit_Yeah.state = ButtonState.Disable;
			
			animation.Play("SaveMe_MoveIn");
			waitMoveIn();
		}
        
        uiCtrl.uiGameOver.onEnterSaveMe();
	}
	
	public void hide()
	{
        StopCoroutine("waitFuncHide");  	//不用等待隐藏界面了

		// With an animation, the game-over or rebirth outcome comes from waitFuncMoveOut; without
		// one, the panel closes at once and only uiGameOver.onExitSaveMe is told the outcome.
		if(animation)
		{
			btYeah.state = ButtonState.Disable;
			btExit_Yeah.state = ButtonState.Disable;
			btBuy.state = ButtonState.Disable;
			btExit_Buy.state = ButtonState.Disable;
				
			animation.Play("SaveMe_MoveOut");
			waitMoveOut();
		}
		else {
			gameObject.SetActiveRecursively(false);
			uiCtrl.uiGameOver.onExitSaveMe(isGameOver);
		}
	}
	
	//用户没有操作，则强制隐藏。目前不会调用。
	private void waitAutoHide()
	{
		StopCoroutine("waitAutoFuncHide");
		StartCoroutine("waitAutoFuncHide", timeToHide);
	}
	
	private IEnumerator waitAutoFuncHide(float waitTime)
	{
		yield return new WaitForSeconds(waitTime);
		
		if(!isUserOperated)
		{
			isGameOver = true;
			hide();
		}
    }
	
	/// <summary>
	/// Stopping by name before starting by name leaves a single move-in timer running when show()
	/// is called again quickly.
	/// </summary>
	private void waitMoveIn()
	{
		StopCoroutine("waitFuncMoveIn");
		StartCoroutine("waitFuncMoveIn", timeMoveIn);
	}
		
	private IEnumerator waitFuncMoveIn(float waitTime)
	{		
		yield return new WaitForSeconds(waitTime);
		
		btYeah.state = ButtonState.Normal;
		btExit_Yeah.state = ButtonState.Normal;
    }
		
	private void waitMoveOut()
	{
		StopCoroutine("waitFuncMoveOut");
		StartCoroutine("waitFuncMoveOut", timeMoveOut);
	}
		
	/// <summary>
	/// Puts the two buttons back to Normal for the next show, closes the panel, restores the play
	/// buttons, then ends the game or revives the car depending on isGameOver.
	/// </summary>
	private IEnumerator waitFuncMoveOut(float waitTime)
	{		
		yield return new WaitForSeconds(waitTime);
		
		btYeah.state = ButtonState.Normal;
		btExit_Yeah.state = ButtonState.Normal;
		
		gameObject.SetActiveRecursively(false);
		
		uiCtrl.uiPlaying.showButtons();
		if(isGameOver)
		{
			//如果为空，则结束
			
			GameController.instance.gameOver();
	 	}
		else {
			//保存生命，则重生
			
			GameController.instance.carCtrl.currentCar.rebirth();			
		}
    }
}
