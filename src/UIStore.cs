/*
 * Runs the shop where cars are browsed, unlocked and selected and where items are bought with
 * coins. show(mode) sets the EnterMode, loads the saved current car and opens the cars or items
 * window; Update then polls Escape and every button's click flag each frame, skipping all of it
 * while the game state is Prepare. hideOtherWindows switches windows and records the previous one,
 * so leaving the More Coins overlay returns there. Purchases lower GameData.goldAmounts only in
 * memory, and saveData persists gold and owned items when the shop hides, when play starts, and on
 * application pause or focus events. showCar redraws one car and picks the action button texture
 * that Update later compares to choose Play, Buy or Select.
 */
using UnityEngine;

public class UIStore : MonoBehaviour
{
    /// <summary>
    /// EnterForPlay shows the *_Play items window and lets the selected unlocked car's button read
    /// Play; EnterForSelect uses the *_Select window and always shows Select for unlocked cars.
    /// </summary>
    public enum EnterMode
    {
        EnterForPlay,
        EnterForSelect
    }
    
    public UIController uiCtrl;
    public UIMoreCoins uiMoreCoins;
    public GameObject windowCarsObject;
    public GameObject windowItemsObject_Select;
	public GameObject windowMoreCoinsObject;
	
	public GameObject windowItemsObject_Play;
	public GameObject dialogHintBuy;
	
	public MyButton btBack;
    public MyButton btItems;
    public MyButton btCars_Select;
	
	public MyButton btCars_Play;		
	public MyButton btMoreCoins;
    
	public GUIText coinsNum;
	
	public GUITexture carSelectFlag;
	
    public GameObject carObject;
    public Mesh[] carMeshes; 
    public Material[] carMaterials;
    
    public GUITexture carName;
    public Texture[] carNameTextures;

    public MyButton btLastCar;
    public MyButton btNextCar;
    public MyButton btPlay_Select_Buy;    //Select时点击此，选择该车并Return
    
    public GameObject carLastFlag;
    public GameObject carNextFlag;
    
    public GameObject carPriceObject;
    public GUIText carPriceText;

    public Texture texturePlay;
    public Texture textureBuy;
    public Texture textureSelect;

    public PropertyTexturesStore propertyLife;
    public PropertyTexturesStore propertyAcceleration;
    public PropertyTexturesStore propertyDeceleration;

	public MyButton btItemsPlay;
    public MyButton[] btItemsBuyList_Select;
	public GUIText[] itemsCount_Select;
	public MyButton[] btItemsBuyList_Play;	
	public GUIText[] itemsCount_Play;
	
	public GUIText[] itemsDescribe_Play;
	public GUIText[] itemsDescribe_Select;
	
	public MyButton btExitMoreCoins;
	public MyButton btYes;
	public MyButton btNo;
	
	//商店的物品的介绍
	private string[] itemsDescribe = new string[]{
        "Clear up one fog.\n[SINGLE USE]",
        "Protect the car from\ncrash for 10 seconds.\n[SINGLE USE]",
        "Repair your car and\nlet you go on.\n[SINGLE USE]"
    };
	
    //六辆车出售解锁时所需的金额，第一辆车无需解锁
    public static int[] carsPrice = new int[]{0,3000,6000,15000,30000,60000,150000};
    /// <summary>
    /// Item prices are indexed like the GameProp.Type casts in the buy loops; UISaveMe charges
    /// itemsPrice[2] for a Life.
    /// </summary>
    public static int[] itemsPrice = new int[]{500,1000,2500};
    
	/// <summary>
	/// Per-car stat levels indexed by car number 0..6 and passed to the property displays in
	/// showCar.
	/// </summary>
	private int[] lifesCount = new int[]{1,1,1,2,2,3,3};
    private int[] accelerationsCount = new int[]{1,2,2,2,3,2,2};
    private int[] decelerationsCount = new int[]{1,1,2,3,2,2,3};
	private int[] steeringsCount = new int[]{1,1,2,2,3,2,2};
    
	/// <summary>
	/// showCar type values: Last steps back one car, Next steps forward one, Current only redraws.
	/// </summary>
	private const int showTypeLast = 1, showTypeCurrent = 2, showTypeNext = 3;
	
	private const int windowNone = -1;
	private const int windowCarsFlag = 0;
    private const int windowItemsFlag = 1;
    private const int windowMoreCoinsFlag = 2;   

    private int currentCar = 0;
    private int currentWindow = windowNone;
	/// <summary>
	/// Window shown before the most recent switch; leaving the More Coins overlay goes back to it.
	/// </summary>
	private int preWindow = windowNone;
	
	private EnterMode enterMode = EnterMode.EnterForSelect;     //它影响主界面，物品的数量显示、重生/结束；影响选车界面，左右选车时价格的显示、选车是否会重生、接口
	
	/// <summary>
	/// Lets init run once, whether Start or show reaches it first.
	/// </summary>
	private bool isInit = false;
	
	/// <summary>
	/// Needs itemsDescribe_Play and itemsDescribe_Select to hold at least as many texts as
	/// itemsDescribe, which is three.
	/// </summary>
	private void init()
	{		
		if(isInit)
		{
			return;
		}
		
		//给车的左右按钮添加反馈方法
        btLastCar.normalMethod = this.buttonNormalMethod;
        btLastCar.activedMethod = this.buttonActivedMethod;
        btLastCar.disableMethod = this.buttonDisableMethod;

        btNextCar.normalMethod = this.buttonNormalMethod;
        btNextCar.activedMethod = this.buttonActivedMethod;
        btNextCar.disableMethod = this.buttonDisableMethod;
        		
		//填充物品的介绍文本
		for(int i=0;i<itemsDescribe.Length;i++)
		{
			itemsDescribe_Play[i].text = itemsDescribe[i];
			itemsDescribe_Select[i].text = itemsDescribe[i];
		}
		
		isInit = true;
	}
	
	//暂停时保存一些设置
	private void OnApplicationFocus(bool focus)
	{
		// The focus flag is ignored, so data is saved on focus loss and focus gain alike.
		GameData.saveStatistics();
		saveData();
    }
	
	//暂停时保存一些设置
	private void OnApplicationPause(bool pause)
	{
		GameData.saveStatistics();
		saveData();
	}
	
	private void Start()
	{
		init();
	}
	
	//隐藏金币窗口
    public void hideMoreCoinsWindow()
    {
        // Called while More Coins is open, where preWindow is the cars or items window that was
        // open before it.
        hideOtherWindows(preWindow);               
    }
	   
	//更新商店界面的金币数
    public void updateCoins()
    {
        coinsNum.text = GameData.goldAmounts.ToString();
    }
    
    void Update()
    {    
		// All shop input is ignored while the game is in its ready phase (Prepare).
		if(GameState.state == GameState.State.Prepare)
        {
			return;
		}
		
		//收到返回键
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			// Escape priority: close More Coins unless UIMoreCoins is frozen, then close the hint
			// dialog, and only then leave for the main menu.
			if(currentWindow == windowMoreCoinsFlag)
			{
				if(!UIMoreCoins.isFreeze)
				{
					hideOtherWindows(preWindow);            
				}				
			}
			else if(dialogHintBuy.active)
			{
				dialogHintBuy.SetActiveRecursively(false);
				setButtonsEnable(true);
				
				// setButtonsEnable(true) turned both arrows on, so the car is redrawn to disable
				// the arrow at car 0 or car 6 again.
				if(currentWindow == windowCarsFlag)
				{
					showCar(showTypeCurrent,ref currentCar);
				}
			}
			else {	
				hide();
            	uiCtrl.uiMainMenu.show();
			}
        }
		
		//点击返回按钮
		if (btBack.isClick)
        {
			btBack.isClick = false;
			
			// Back does not check UIMoreCoins.isFreeze, unlike Escape.
			if(currentWindow == windowMoreCoinsFlag)
			{
				hideOtherWindows(preWindow);            
			}
			else {
				hide();
            	uiCtrl.uiMainMenu.show();
			}      
		}
        
        //点击物品商店的标签，显示物品界面
        if (btItems.isClick)
        {
			btItems.isClick = false;
			
            hideOtherWindows(windowItemsFlag);
        }
        
        //点击汽车商店的标签，显示汽车界面
		if (btCars_Select.isClick)
        {
			btCars_Select.isClick = false;
			
            hideOtherWindows(windowCarsFlag);
        }
		
		//点击汽车商店的标签，显示汽车界面
		if (btCars_Play.isClick)
        {
			btCars_Play.isClick = false;
			
            hideOtherWindows(windowCarsFlag);
        }
        
		//点击加金币的按钮，显示添加金币的窗口
		if(btMoreCoins.isClick)
		{
			btMoreCoins.isClick = false;
			
            hideOtherWindows(windowMoreCoinsFlag);
        }
        
        //点击左箭头，显示上一辆车
		if(btLastCar.isClick)
        {
			btLastCar.isClick = false;
			
            showCar(showTypeLast,ref currentCar);
        }
        
        //点击右箭头，显示下一辆车
		if(btNextCar.isClick)
        {
			btNextCar.isClick = false;
			
            showCar(showTypeNext,ref currentCar);
        }
		
		//提示购买的对话框，点Yes
		if(btYes.isClick)
		{
			btYes.isClick = false;
			
			dialogHintBuy.SetActiveRecursively(false);
			
			hideOtherWindows(windowMoreCoinsFlag);
		}
		
		//提示购买的对话框，点No
		if(btNo.isClick)
		{
			btNo.isClick = false;
			
			dialogHintBuy.SetActiveRecursively(false);
            setButtonsEnable(true);
			
			if(currentWindow == windowCarsFlag)
			{
				showCar(showTypeCurrent,ref currentCar);
			}
		}
        
        //汽车选择界面的选择按钮
		if (btPlay_Select_Buy.isClick)
        {
			btPlay_Select_Buy.isClick = false;
			
            //上次退出时永远保存的是currentCar
            
			if(btPlay_Select_Buy.guiTexture.texture == texturePlay)
			{
				//使用，Play，保存一些数据
                
                saveData();
				
				GameController.enterMode = GameController.EnterMode.Scene;
				GameController.hideFeatureView();
				// Loads the scene at build index 2 after saving gold and items.
				Application.LoadLevel(2);			
			}
			else if(btPlay_Select_Buy.guiTexture.texture == textureBuy)
            {
				//在显示的是需要解锁的车，点购买
				
				if(GameData.goldAmounts >= carsPrice[currentCar])
                {
                    //储备的金额充足，解锁，改动金额
                    
					GameData.unlockCar(currentCar);
					
					btPlay_Select_Buy.changeMainTexture(textureSelect);
					carPriceObject.SetActiveRecursively(false);
					btPlay_Select_Buy.isPressSound = true;
					
					GameData.goldAmounts -= carsPrice[currentCar];
                    coinsNum.text = GameData.goldAmounts.ToString();
					
					AudioController.playSound(AudioName.Buy);
					
                    // The price is read again after the subtraction; it still equals what was
                    // taken.
                    EventManager.onBuyCar(currentCar);      //当前拥有的车
					EventManager.onUseGold(carsPrice[currentCar]);
				}
				else
                {
                    //金币不足，提示
                
					coinsNum.animation.Play();
					AudioController.playSound(AudioName.CanNotBuy);
					dialogHintBuy.SetActiveRecursively(true);
					setButtonsEnable(false);
				}
			}
			else 
            {
				//在显示的是不需要解锁的车，点选择
                
                //保存currentCar，显示选择标志箭头
                
				GameData.saveCurrentCar(currentCar);
				
				carSelectFlag.enabled = true;
				carSelectFlag.animation.Play();
				
                if (currentCar != 0)
                {
                    EventManager.onSwitchCar();     //第一辆车是默认拥有的，不属于购买
                }
                
                if(enterMode == EnterMode.EnterForPlay)
                {
                    btPlay_Select_Buy.changeMainTexture(texturePlay);
                }
            }        
        }
		
		//点击MoreCoins界面的Exit按钮，回到前一个界面
		if(btExitMoreCoins.isClick)
		{
			btExitMoreCoins.isClick = false;
			
			hideOtherWindows(preWindow);
		}
        
		//点击Play界面的Play按钮，开始游戏
		if(btItemsPlay.isClick)
        {
			btItemsPlay.isClick = false;
			
            saveData();
            
			GameController.enterMode = GameController.EnterMode.Scene;
			GameController.hideFeatureView();
			Application.LoadLevel(2);	
		}
		
		//物品购买检测
		GameProp prop = uiCtrl.gameCtrl.gameProp;
        
        if(enterMode == EnterMode.EnterForSelect)
        {
            //数组数量不一样，要用不同的，*_Play用于主界面为3个物品，*_Select用于选车界面为2个物品
        
            for(int i=0;i<btItemsBuyList_Select.Length;i++)
            {
                if(btItemsBuyList_Select[i].isClick)
                {
                    btItemsBuyList_Select[i].isClick = false;
                    if(GameData.goldAmounts >= itemsPrice[i])
                    {
                        prop.buyProp((GameProp.Type)i,1);
                        itemsCount_Select[i].text = prop.getPropAmounts((GameProp.Type)i).ToString();
                        
                        GameData.goldAmounts -= itemsPrice[i];
                        coinsNum.text = GameData.goldAmounts.ToString();
                        
                        AudioController.playSound(AudioName.Buy);
                        EventManager.onUseGold(itemsPrice[i]);
                    }
                    else
                    {
                        // Too few coins shakes the coin count, plays the refusal sound, and opens
                        // the dialog with the shop buttons disabled.
                        coinsNum.animation.Play();
                        AudioController.playSound(AudioName.CanNotBuy);
                        dialogHintBuy.SetActiveRecursively(true);
                        setButtonsEnable(false);
                    }                
                }
            }
        }
        else
        {
            for(int i=0;i<btItemsBuyList_Play.Length;i++)
            {
                if(btItemsBuyList_Play[i].isClick)
                {
                    btItemsBuyList_Play[i].isClick = false;
                    if(GameData.goldAmounts >= itemsPrice[i])
                    {
                        prop.buyProp((GameProp.Type)i,1);
                        itemsCount_Play[i].text = prop.getPropAmounts((GameProp.Type)i).ToString();
                        
                        GameData.goldAmounts -= itemsPrice[i];
                        coinsNum.text = GameData.goldAmounts.ToString();
                        
                        AudioController.playSound(AudioName.Buy);
                        EventManager.onUseGold(itemsPrice[i]);
                    }
                    else
                    {
                        coinsNum.animation.Play();
                        AudioController.playSound(AudioName.CanNotBuy);
                        dialogHintBuy.SetActiveRecursively(true);
                        setButtonsEnable(false);
                    }                
                }
            }
        }
	}
	
	//如果是选车后出发，则重载。
	public void show(EnterMode mode,bool isEnterItem = false)
    {
		// init is called here too, since show can run before Start.
		init();
		
		enterMode = mode;
		gameObject.SetActiveRecursively(true);
	
		//显示哪个界面
		currentWindow = windowNone;
        preWindow = windowNone;
        
		// Browsing always starts on the saved current car.
		currentCar = GameData.currentCar;
		
		if(!isEnterItem)
		{
			hideOtherWindows(windowCarsFlag);
		}
		else{
			hideOtherWindows(windowItemsFlag);
		}
        
		dialogHintBuy.SetActiveRecursively(false);
		
		coinsNum.text = GameData.goldAmounts.ToString();
		
		//显示道具数量
		for(int i=0;i<itemsCount_Select.Length;i++)
		{
			itemsCount_Select[i].text = uiCtrl.gameCtrl.gameProp.getPropAmounts((GameProp.Type)i).ToString();
		}		
		for(int i=0;i<itemsCount_Play.Length;i++)
		{
			itemsCount_Play[i].text = uiCtrl.gameCtrl.gameProp.getPropAmounts((GameProp.Type)i).ToString();
		}
    }
    
	public void hide()
    {
        // Saving here is what persists purchases made since the shop opened.
        saveData();
        gameObject.SetActiveRecursively(false);
    }
	
	private void saveData()
    {
		GameData.saveGoldAmounts(GameData.goldAmounts);
		GameData.saveOwnedItems(uiCtrl.gameCtrl.gameProp.getPropsInPack());
		GameData.saveData();		//统一保存
	}
	
	/// <summary>
	/// Returns early if newWindow is already current; otherwise the outgoing window becomes
	/// preWindow before the switch.
	/// </summary>
	private void hideOtherWindows(int newWindow)
	{   
		if(newWindow == currentWindow)
		{
			return;
		}
        
        preWindow = currentWindow;
		currentWindow = newWindow;
		
		switch (newWindow) 
		{
			case windowCarsFlag: 
				windowCarsObject.SetActiveRecursively(true);				
				windowItemsObject_Select.SetActiveRecursively(false);
				windowItemsObject_Play.SetActiveRecursively(false);
				windowMoreCoinsObject.SetActiveRecursively(false);
                
                setButtonsEnable(true);
                showCar(showTypeCurrent,ref currentCar);
                
                uiMoreCoins.onHide();
				break;
			
			case windowItemsFlag: 
				windowCarsObject.SetActiveRecursively(false);
                if(enterMode == EnterMode.EnterForSelect)
                {
                    windowItemsObject_Select.SetActiveRecursively(true);
                    windowItemsObject_Play.SetActiveRecursively(false);
                }
                else {
                    windowItemsObject_Select.SetActiveRecursively(false);
                    windowItemsObject_Play.SetActiveRecursively(true);
                }
				
				windowMoreCoinsObject.SetActiveRecursively(false);
                
                setButtonsEnable(true);
                
                uiMoreCoins.onHide();
				break;
            
            // More Coins only turns its overlay on and leaves the cars or items window active
            // beneath it, disabling the shop buttons meanwhile.
            case windowMoreCoinsFlag:
                windowMoreCoinsObject.SetActiveRecursively(true);
                
                setButtonsEnable(false);
                
                uiMoreCoins.onShow();
                break;
		}
	}
	
	/// <summary>
	/// curCar is passed by reference, so stepping changes currentCar itself; nothing here clamps
	/// it, and car 0 disables the Last arrow while car 6 disables the Next arrow.
	/// </summary>
	private void showCar(int type,ref int curCar)
	{
        switch(type)
        {
            case showTypeCurrent:
                break;
            case showTypeLast:
                curCar--;
                break;
            case showTypeNext:
                curCar++;
                break;
        }
        
        if(curCar == 0)
        {
            btLastCar.setState(ButtonState.Disable);
            btNextCar.setState(ButtonState.Normal);
        }
        else if(curCar == 6)
        {
            btLastCar.setState(ButtonState.Normal);
            btNextCar.setState(ButtonState.Disable);
        }
        else 
        {
            btLastCar.setState(ButtonState.Normal);
            btNextCar.setState(ButtonState.Normal);
        }
        
        carObject.GetComponent<MeshFilter>().mesh = carMeshes[curCar];
		carObject.renderer.material = carMaterials[curCar];
        carName.texture = carNameTextures[curCar];

		propertyLife.setProperty(lifesCount[curCar]);
		propertyAcceleration.setProperty(accelerationsCount[curCar]);
		propertyDeceleration.setProperty(decelerationsCount[curCar]);
        
        // A locked car shows Buy with its price; press sound is off because the buy branch plays
        // its own Buy or CanNotBuy sound.
        if(GameData.carLocks[curCar])       //有锁
        {
            btPlay_Select_Buy.changeMainTexture(textureBuy);
			btPlay_Select_Buy.isPressSound = false;
            carPriceObject.SetActiveRecursively(true);
            carPriceText.text = carsPrice[curCar].ToString();
            carSelectFlag.enabled = false;
        }
        else if(enterMode == EnterMode.EnterForSelect)      //无锁，且来自Select
        {
            btPlay_Select_Buy.changeMainTexture(textureSelect);
			btPlay_Select_Buy.isPressSound = true;
            carPriceObject.SetActiveRecursively(false);
			
			if(GameData.currentCar == curCar)
			{
				carSelectFlag.enabled = true;
			}
			else {
				carSelectFlag.enabled = false;
			}
        }
        else                                                //无锁，且来自Play
        {
            // In Play mode only the saved current car shows Play; any other unlocked car must be
            // selected first.
            if(GameData.currentCar == curCar)
            {
                btPlay_Select_Buy.changeMainTexture(texturePlay);
                carSelectFlag.enabled = true;
            }
            else
            {
                btPlay_Select_Buy.changeMainTexture(textureSelect);
                carSelectFlag.enabled = false;
            }
			btPlay_Select_Buy.isPressSound = true;
            carPriceObject.SetActiveRecursively(false);
        }
	}
    
    //我们给左右箭头的按钮设置了自定义的方法，以在按钮的不同状态下做反馈
    private void buttonNormalMethod(int buttonId)
    {
        if(buttonId == btLastCar.id)
        {
            btLastCar.guiTexture.color = btLastCar.normalColor;
            carLastFlag.guiTexture.color = btLastCar.normalColor;
        }
        else if(buttonId == btNextCar.id)
        {
            btNextCar.guiTexture.color = btNextCar.normalColor;
            carNextFlag.guiTexture.color = btNextCar.normalColor;
        }
    }
    private void buttonActivedMethod(int buttonId)
    {
        if(buttonId == btLastCar.id)
        {
            carLastFlag.animation.Play();
        }
        else if(buttonId == btNextCar.id)
        {
            carNextFlag.animation.Play();
        }
    }
    private void buttonDisableMethod(int buttonId)
    {
        if(buttonId == btLastCar.id)
        {
            btLastCar.guiTexture.color = btLastCar.activedColor;
            carLastFlag.guiTexture.color = btLastCar.activedColor;
        }
        else if(buttonId == btNextCar.id)
        {
            btNextCar.guiTexture.color = btNextCar.activedColor;
            carNextFlag.guiTexture.color = btNextCar.activedColor;
        }
    }
    
	/// <summary>
	/// btYes, btNo and btExitMoreCoins are left out, so the hint dialog and the More Coins overlay
	/// stay usable while everything else is disabled.
	/// </summary>
	private void setButtonsEnable(bool enable)
	{	
		if(!enable)
		{
			btBack.setState(ButtonState.Disable);
			btItems.setState(ButtonState.Disable);
			btCars_Select.setState(ButtonState.Disable);
			btCars_Play.setState(ButtonState.Disable);
			btMoreCoins.setState(ButtonState.Disable);
			btLastCar.setState(ButtonState.Disable);
			btNextCar.setState(ButtonState.Disable);
			btPlay_Select_Buy.setState(ButtonState.Disable);
			
			for(int i=0;i<btItemsBuyList_Select.Length;i++)
			{
				btItemsBuyList_Select[i].setState(ButtonState.Disable);
			}
			for(int i=0;i<btItemsBuyList_Play.Length;i++)
			{
				btItemsBuyList_Play[i].setState(ButtonState.Disable);
			}
			btItemsPlay.setState(ButtonState.Disable);
		}
		else {
			btBack.setState(ButtonState.Normal);
			btItems.setState(ButtonState.Normal);
			btCars_Select.setState(ButtonState.Normal);
			btCars_Play.setState(ButtonState.Normal);
			btMoreCoins.setState(ButtonState.Normal);
			btLastCar.setState(ButtonState.Normal);
			btNextCar.setState(ButtonState.Normal);
			btPlay_Select_Buy.setState(ButtonState.Normal);
			
			for(int i=0;i<btItemsBuyList_Select.Length;i++)
			{
				btItemsBuyList_Select[i].setState(ButtonState.Normal);
			}
			for(int i=0;i<btItemsBuyList_Play.Length;i++)
			{
				btItemsBuyList_Play[i].setState(ButtonState.Normal);
			}
			btItemsPlay.setState(ButtonState.Normal);
		}
	}
}
