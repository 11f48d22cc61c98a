using UnityEngine;

/// <summary>
/// The HUD of a run: score (distance driven in Play plus the pass bonus), coins, speed, the fog
/// lamp and shield buttons with their counts, and the pause button with its pause screen.
/// Scene: uiCtrl; btPause, btFogLamp, btShield; the GUITexts fogLampCount, shieldCount, coinsText,
/// speedText; scoreObject (the score digits are made under it) and numTextures (0-9, comma,
/// slash, plus); pauseScreen holding btResume, btRetry, btMainMenu; accelerateEffect (shown in an
/// accelerate zone); shiftUpHint (shown while the car shifts up a gear).
/// </summary>
public class UIPlaying : MonoBehaviour
{
    public static float score;
    public static int countCoins;
    public static float showSpeedf;

    public UIController uiCtrl;

    public MyButton btPause;
    public MyButton btFogLamp;
    public MyButton btShield;
    public GUIText fogLampCount;
    public GUIText shieldCount;
    public GUIText coinsText;
    public GUIText speedText;

    public GameObject scoreObject;
    public Texture[] numTextures;
    public Rect scorePixelInset = new Rect(-24f, -48f, 24f, 32f);
    public float scoreSpace = 2f;

    public GameObject pauseScreen;
    public MyButton btResume;
    public MyButton btRetry;
    public MyButton btMainMenu;

    public GameObject accelerateEffect;
    public GameObject shiftUpHint;

    public bool isNewBest;

    // The score the digits show, -1 to redraw them.
    private int shownScore = -1;

    void Update()
    {
        if (GameState.state == GameState.State.Play)
        {
            float deltaDistance = CarController.carSpeed * Time.deltaTime;
            score += deltaDistance;
            EventManager.onScoreUpdate(score);
            EventManager.onDistanceUpdate(deltaDistance);
            EventManager.onPlayTimeUpdate(Time.deltaTime);
        }
        showSpeedf = CarController.carSpeed;
        updateRecord();

        // Items can be used only while driving, the fog lamp only while there is fog to clear.
        bool canUse = GameState.state == GameState.State.Play;
        updateItemButton(btFogLamp, fogLampCount, GameProp.Type.SlowDown, canUse && RoadController.instance.fog.gameObject.active);
        updateItemButton(btShield, shieldCount, GameProp.Type.Hide, canUse);

        if (btFogLamp.isClick)
        {
            btFogLamp.isClick = false;
            GameProp.instance.useProp(GameProp.Type.SlowDown);
        }

        if (btShield.isClick)
        {
            btShield.isClick = false;
            GameProp.instance.useProp(GameProp.Type.Hide);
        }

        // The back key pauses a run and resumes it from the pause screen.
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (GameState.state == GameState.State.Play)
            {
                uiCtrl.gameCtrl.pause();
            }
            else if (GameState.state == GameState.State.Pause)
            {
                uiCtrl.gameCtrl.resume();
            }
        }

        if (btPause.isClick)
        {
            btPause.isClick = false;
            uiCtrl.gameCtrl.pause();
        }

        if (btResume.isClick)
        {
            btResume.isClick = false;
            uiCtrl.gameCtrl.resume();
        }

        if (btRetry.isClick)
        {
            btRetry.isClick = false;
            uiCtrl.gameCtrl.retry();
        }

        if (btMainMenu.isClick)
        {
            btMainMenu.isClick = false;
            uiCtrl.gameCtrl.backToMenu();
        }
    }

    private void updateRecord()
    {
        int s = (int)score;
        if (s != shownScore)
        {
            shownScore = s;
            Transform t = scoreObject.transform;
            for (int i = 0; i < t.childCount; i++)
            {
                Destroy(t.GetChild(i).gameObject);
            }
            UIUtil.numConvertToTextureShow(scoreObject, s, numTextures, scorePixelInset, scoreSpace,
                GlobalDefine.screenScale, true, UIUtil.NumberAlignment.Right, 1);
        }
        coinsText.text = countCoins.ToString();
        speedText.text = ((int)showSpeedf).ToString();
    }

    private void updateItemButton(MyButton bt, GUIText countText, GameProp.Type type, bool canUse)
    {
        int count = GameProp.instance.getPropAmounts(type);
        countText.text = count.ToString();

        bool disable = !canUse || count <= 0;
        if (disable != (bt.state == ButtonState.Disable))
        {
            bt.setState(disable ? ButtonState.Disable : ButtonState.Normal);
        }
    }

    // Shown for a run (play, retry) with a fresh record.
    public void show()
    {
        gameObject.SetActiveRecursively(true);
        hidePauseScreen();
        accelerateEffect.SetActiveRecursively(false);
        shiftUpHint.SetActiveRecursively(false);
        showButtons();
        onResetRecord();
    }

    public void hide()
    {
        gameObject.SetActiveRecursively(false);
    }

    public void onResetRecord()
    {
        score = 0;
        countCoins = 0;
        showSpeedf = 0;
        isNewBest = false;
        shownScore = -1;
    }

    public void showPauseScreen()
    {
        pauseScreen.SetActiveRecursively(true);
        btPause.setState(ButtonState.Disable);
    }

    public void hidePauseScreen()
    {
        pauseScreen.SetActiveRecursively(false);
        btPause.setState(ButtonState.Normal);
    }

    public void showButtons()
    {
        setButtonsActive(true);
    }

    public void hideButtons()
    {
        setButtonsActive(false);
    }

    private void setButtonsActive(bool active)
    {
        btPause.gameObject.SetActiveRecursively(active);
        btFogLamp.gameObject.SetActiveRecursively(active);
        btShield.gameObject.SetActiveRecursively(active);
        fogLampCount.gameObject.SetActiveRecursively(active);
        shieldCount.gameObject.SetActiveRecursively(active);
    }

    public void shiftUp()
    {
        shiftUpHint.SetActiveRecursively(true);
    }

    // Called each frame of a gear shift; done on its last.
    public void onShiftUp(bool done)
    {
        if (done)
        {
            shiftUpHint.SetActiveRecursively(false);
        }
    }

    public void onAccelerateRoadEnter()
    {
        accelerateEffect.SetActiveRecursively(true);
    }

    public void onAccelerateRoadExit()
    {
        accelerateEffect.SetActiveRecursively(false);
    }
}
