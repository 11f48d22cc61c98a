/*
 * Drives the game's flow: one-time startup (the Android activity bridge, global setup and saved
 * data), a choice on each scene load between menu, store and direct play, and the play, pause,
 * resume, retry, menu, store and game-over transitions. Those transitions fan out to the car,
 * road, AI and UI controllers. Each transition ends in setState, which runs the outgoing state's
 * exit hooks, records preState, sets the new GameState.state and runs the incoming state's enter
 * hooks. A controller call is skipped when that controller is missing. Update mirrors the global
 * state into the inspector field and feeds the frame-time smoother.
 */
using UnityEngine;

public class GameController : MonoBehaviour
{
    public CarController carCtrl;
    public RoadController roadCtrl;
    public AiController aiCtrl;
    public UIController uiCtrl;

    public GameProp gameProp;

    /// <summary>
    /// Inspector mirror of GameState.state, overwritten every Update; assigning it does not change
    /// the game state.
    /// </summary>
    public GameState.State state;

    public GameObject tutorialPrefab;
    public GameObject tutorialPrefab_LeftHand;

    public enum EnterMode
    {
        UI_MainMenu,
        UI_Store_Play,
        Scene
    }
    /// <summary>
    /// Set in Awake only outside debug builds; the calls that use currentActivity are reached only
    /// when isDebugMode is false, which a debug build always forces.
    /// </summary>
    public static AndroidJavaClass jc;
    public static AndroidJavaObject currentActivity;

    public static bool isDebugMode = false;
    public static bool isAdFree = false;
    public static bool isUseFixedUpdate;

    /// <summary>
    /// Target length in seconds of the startup loading phase; Start shows how the remaining delay
    /// is derived from it.
    /// </summary>
    private const float fakeLoadingTime = 5f;
    private static int delayHideFakeCount = 2;
    private static bool isHideFakeLoading = false;

    /// <summary>
    /// Static, so a value set before a scene load is still there when Start reads it to pick the
    /// entry route; defaults to the main menu.
    /// </summary>
    public static EnterMode enterMode = EnterMode.UI_MainMenu;
    public static int currentLevel;
    /// <summary>
    /// Static guard: Awake runs in every scene, but the block after the check runs once per
    /// process.
    /// </summary>
    private static bool isInit = false;

    public static GameController instance;

    void Awake()
    {
        // These three steps run on every scene load, before the one-time guard, so the level
        // index, the instance and the smoothed frame time always belong to the current scene.
        currentLevel = Application.loadedLevel;
        instance = this;
        MySmoothDeltaTime.clear();


        if (isInit)
        {
            return;
        }

        GlobalDefine.init();

        // In non-debug builds the activity's connection check decides isDebugMode and the activity
        // supplies the ad-free flag; debug builds skip the native bridge entirely.
        if (!Debug.isDebugBuild)
        {
            jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
            if (currentActivity.Call<bool>("isUnityAndroidConnectSuccess"))
            {
                isDebugMode = false;
            }
            else
            {
                isDebugMode = true;
            }
            isAdFree = currentActivity.Call<bool>("internalGetAdFree");
        }
        else
        {
            isDebugMode = true;
        }


        UIMoreCoins.registerListener();
        GameData.init();
        // Set last, so an exception in the steps above leaves isInit false and the setup is tried
        // again in the next Awake.
        isInit = true;
    }

    // Use this for initialization
    void Start()
    {
        // A controller whose instance is null stays null here, and the transition methods below
        // then skip it.
        carCtrl = CarController.instance;
        roadCtrl = RoadController.instance;
        aiCtrl = AiController.instance;
        uiCtrl = UIController.instance;

        gameProp = GameProp.instance;
        gameProp.init();

        switch (enterMode)
        {
            case EnterMode.UI_MainMenu:
                // Debug mode opens the menu at once; otherwise the menu, the feature-screen
                // disable and the loading hide all fire after one shared delay, and the feature
                // view is shown in the meantime.
                if (isDebugMode)
                {
                    backToMenu();
                }
                else
                {
                    // The activity's value is divided by 1000, so it is taken as milliseconds: a
                    // return of 2000 gives 5 - 2 = 3 s of delay, and anything above 5000 gives a
                    // negative value that is clamped to 0.
                    float delTime = fakeLoadingTime - currentActivity.Call<float>("internalGetLeftTime") / 1000f;
                    Invoke("backToMenu", delTime > 0 ? delTime : 0);
                    Invoke("disableFeatureScreen", delTime > 0 ? delTime : 0);
                    Invoke("disableFakeLoading", delTime > 0 ? delTime : 0);
                    showFeatureView();
                }
                break;
            case EnterMode.UI_Store_Play:
                backToStore();
                showFeatureView();
                break;
            case EnterMode.Scene:
                play();
                break;
        }
    }

    /// <summary>
    /// Both this method and disableFakeLoading are invoked by name from Start, so renaming either
    /// one breaks its delayed call.
    /// </summary>
    void disableFeatureScreen()
    {
        currentActivity.Call("internalDisableFeatureScreen");
    }
    void disableFakeLoading()
    {
        currentActivity.Call("internalHideFakeLoading");
    }

    /// <summary>
    /// Both feature-view helpers do nothing in debug mode or when ad-free, which also keeps them
    /// off currentActivity in debug builds, where it is never set.
    /// </summary>
    public static void showFeatureView()
    {
        if (!isDebugMode && !isAdFree)
        {
            currentActivity.Call("internalShowFeatureView");
        }
    }

    public static void hideFeatureView()
    {
        if (!isDebugMode && !isAdFree)
        {
            currentActivity.Call("internalHideFeatureView");
        }
    }

    // Update is called once per frame
    void Update()
    {

        state = GameState.state;
        // Taking one sample per frame keeps the 16-frame average in step with real frames.
        MySmoothDeltaTime.insertDeltaTime(Time.deltaTime);
    }

    public void play()
    {
        AudioController.stopAllSounds();
        if (carCtrl)
            carCtrl.play();

        if (roadCtrl)
            roadCtrl.play();

        if (aiCtrl)
            aiCtrl.play();

        if (uiCtrl)
            uiCtrl.play();

        gameProp.reset();

        // Only the non-tutorial route raises the game-start event. The tutorial route enters
        // Tutorial, which has no case in setState, so no controller enter hook runs for it.
        if (!GameData.isFirstStartGame)
        {
            setState(GameState.State.Prepare);
            EventManager.onGameStart();
        }
        else
        {
            GameObject tutorial = null;
            // The tutorial prefab follows the stored hand preference and is parented to this
            // object.
            if (GameData.isRightHand)
            {
                tutorial = Instantiate(tutorialPrefab) as GameObject;
            }
            else
            {
                tutorial = Instantiate(tutorialPrefab_LeftHand) as GameObject;
            }
            tutorial.transform.parent = transform;
            setState(GameState.State.Tutorial);
            uiCtrl.uiPlaying.onResetRecord();
        }
    }

    public void pause()
    {
        AudioController.pauseSounds();
        // A timeScale of 0 freezes time-scaled updates and Invoke delays; resume, retry and
        // backToMenu set it back to 1.
        Time.timeScale = 0f;

        if (carCtrl)
            carCtrl.pause();

        if (roadCtrl)
            roadCtrl.pause();

        if (aiCtrl)
            aiCtrl.pause();

        if (uiCtrl)
            uiCtrl.pause();

        setState(GameState.State.Pause);
    }

    public void resume()
    {
        AudioController.resumeSounds();
        Time.timeScale = 1f;

        if (carCtrl)
            carCtrl.resume();

        if (roadCtrl)
            roadCtrl.resume();

        if (aiCtrl)
            aiCtrl.resume();

        if (uiCtrl)
            uiCtrl.resume();

        // Returns through preState to the state that was current before pause() set Pause.
        revertToPreState();
    }

    public void retry()
    {
        AudioController.stopAllSounds();
        Time.timeScale = 1f;

        if (carCtrl)
            carCtrl.retry();

        if (roadCtrl)
            roadCtrl.retry();

        if (aiCtrl)
            aiCtrl.retry();

        if (uiCtrl)
            uiCtrl.retry();

        gameProp.reset();

        // Unlike play(), retry never routes through the tutorial.
        setState(GameState.State.Prepare);
        EventManager.onGameStart();
    }

    public void backToMenu()
    {
        AudioController.stopAllSounds();
        Time.timeScale = 1f;

        if (carCtrl)
            carCtrl.backToMenu();

        if (roadCtrl)
            roadCtrl.backToMenu();

        if (aiCtrl)
            aiCtrl.backToMenu();

        if (uiCtrl)
            uiCtrl.backToMenu();


        setState(GameState.State.UI);
    }

    /// <summary>
    /// Only the UI controller is told; the other controllers and Time.timeScale are left as they
    /// are.
    /// </summary>
    public void backToStore()
    {
        AudioController.stopAllSounds();

        if (uiCtrl)
            uiCtrl.backToStore();


        setState(GameState.State.UI);
    }

    public void backToOver()
    {
        AudioController.stopAllSounds();

        if (uiCtrl)
            uiCtrl.backToOver();


        setState(GameState.State.Over);
    }

    public void gameOver()
    {
        AudioController.playSound(AudioName.GameOver);

        if (carCtrl)
            carCtrl.gameOver();

        if (roadCtrl)
            roadCtrl.gameOver();

        if (aiCtrl)
            aiCtrl.gameOver();

        if (uiCtrl)
            uiCtrl.gameOver();

        // The Over state is entered before the game-over and gold events are raised, and
        // saveAllData runs last, so whatever those handlers put into GameData is written with it.
        setState(GameState.State.Over);
        EventManager.onGameOver();
        EventManager.onSaveGoldUpdate();
        GameData.saveAllData();
    }

    /// <summary>
    /// setState stores the current state in preState, so a second call right after this one returns
    /// to where the first started.
    /// </summary>
    public void revertToPreState()
    {
        setState(GameState.preState);
    }


    public void setState(GameState.State state)
    {
        // A self-transition is ignored, so exit and enter hooks fire only on a real change.
        if (state == GameState.state)
            return;

        // Exit hooks run for the outgoing state in the order car, road, AI, UI; a state without a
        // case, such as Tutorial, runs none.
        switch (GameState.state)
        {
            case GameState.State.UI:
                if (carCtrl)
                    carCtrl.onUIExit();

                if (roadCtrl)
                    roadCtrl.onUIExit();

                if (aiCtrl)
                    aiCtrl.onUIExit();

                if (uiCtrl)
                    uiCtrl.onUIExit();
                break;

            case GameState.State.Prepare:
                if (carCtrl)
                    carCtrl.onPrepareExit();

                if (roadCtrl)
                    roadCtrl.onPrepareExit();

                if (aiCtrl)
                    aiCtrl.onPrepareExit();

                if (uiCtrl)
                    uiCtrl.onPrepareExit();

                break;

            case GameState.State.Play:
                if (carCtrl)
                    carCtrl.onPlayExit();

                if (roadCtrl)
                    roadCtrl.onPlayExit();

                if (aiCtrl)
                    aiCtrl.onPlayExit();

                if (uiCtrl)
                    uiCtrl.onPlayExit();
                break;

            case GameState.State.Crash:
                if (carCtrl)
                    carCtrl.onCrashExit();

                if (roadCtrl)
                    roadCtrl.onCrashExit();

                if (aiCtrl)
                    aiCtrl.onCrashExit();

                if (uiCtrl)
                    uiCtrl.onCrashExit();
                break;

            case GameState.State.Recover:
                if (carCtrl)
                    carCtrl.onRecoverExit();

                if (roadCtrl)
                    roadCtrl.onRecoverExit();

                if (aiCtrl)
                    aiCtrl.onRecoverExit();

                if (uiCtrl)
                    uiCtrl.onRecoverExit();
                break;

            case GameState.State.Over:
                if (carCtrl)
                    carCtrl.onOverExit();

                if (roadCtrl)
                    roadCtrl.onOverExit();

                if (aiCtrl)
                    aiCtrl.onOverExit();

                if (uiCtrl)
                    uiCtrl.onOverExit();
                break;

            case GameState.State.Pause:
                if (carCtrl)
                    carCtrl.onPauseExit();

                if (roadCtrl)
                    roadCtrl.onPauseExit();

                if (aiCtrl)
                    aiCtrl.onPauseExit();

                if (uiCtrl)
                    uiCtrl.onPauseExit();
                break;
        }

        // Updated between the two switches so exit hooks still see the old GameState.state and
        // enter hooks see the new one; preState is what revertToPreState returns to.
        GameState.preState = GameState.state;
        GameState.state = state;

        switch (GameState.state)
        {
            case GameState.State.UI:
                if (carCtrl)
                    carCtrl.onUIEnter();

                if (roadCtrl)
                    roadCtrl.onUIEnter();

                if (aiCtrl)
                    aiCtrl.onUIEnter();

                if (uiCtrl)
                    uiCtrl.onUIEnter();
                break;

            case GameState.State.Prepare:
                if (carCtrl)
                    carCtrl.onPrepareEnter();

                if (roadCtrl)
                    roadCtrl.onPrepareEnter();

                if (aiCtrl)
                    aiCtrl.onPrepareEnter();

                if (uiCtrl)
                    uiCtrl.onPrepareEnter();
                break;

            case GameState.State.Play:
                if (carCtrl)
                    carCtrl.onPlayEnter();

                if (roadCtrl)
                    roadCtrl.onPlayEnter();

                if (aiCtrl)
                    aiCtrl.onPlayEnter();

                if (uiCtrl)
                    uiCtrl.onPlayEnter();
                break;

            case GameState.State.Crash:
                if (carCtrl)
                    carCtrl.onCrashEnter();

                if (roadCtrl)
                    roadCtrl.onCrashEnter();

                if (aiCtrl)
                    aiCtrl.onCrashEnter();

                if (uiCtrl)
                    uiCtrl.onCrashEnter();
                break;

            case GameState.State.Recover:
                if (carCtrl)
                    carCtrl.onRecoverEnter();

                if (roadCtrl)
                    roadCtrl.onRecoverEnter();

                if (aiCtrl)
                    aiCtrl.onRecoverEnter();

                if (uiCtrl)
                    uiCtrl.onRecoverEnter();
                break;

            case GameState.State.Over:
                if (carCtrl)
                    carCtrl.onOverEnter();

                if (roadCtrl)
                    roadCtrl.onOverEnter();

                if (aiCtrl)
                    aiCtrl.onOverEnter();

                if (uiCtrl)
                    uiCtrl.onOverEnter();
                break;

            case GameState.State.Pause:
                if (carCtrl)
                    carCtrl.onPauseEnter();

                if (roadCtrl)
                    roadCtrl.onPauseEnter();

                if (aiCtrl)
                    aiCtrl.onPauseEnter();

                if (uiCtrl)
                    uiCtrl.onPauseEnter();
                break;
        }
    }

}
