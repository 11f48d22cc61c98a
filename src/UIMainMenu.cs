/*
 * Runs the main menu. A button click records which screen comes next and starts the slide-out, and
 * that screen opens only after the slide-out finishes. show() plays the move-in clip with the
 * buttons disabled, and a coroutine enables them again after timeMoveIn. hide() plays the move-out
 * clip, and its coroutine waits timeMoveOut, deactivates the menu and calls showNextUI with the
 * stored index. Rate and More Games call the Android activity without leaving the menu, and Escape
 * quits the application.
 */
using UnityEngine;
using System.Collections;

public class UIMainMenu : MonoBehaviour
{
    private const float timeMoveIn = 1.0f;
    private const float timeMoveOut = 1.0f;

    /// <summary>
    /// These indices are stored in nextShowUI between hide() and the end of the move-out. show()
    /// sets nextShowUI to 0, which matches no case, so showNextUI then opens nothing.
    /// </summary>
    private const int showPlayUI = 1;
    private const int showStoreUI = 2;
    private const int showOptionsUI = 3;
    private const int showScoresUI = 4;
    private const int showAchievementUI = 5;

    public UIController uiCtrl;
    public MyButton btPlay;
    public MyButton btStore;
    public MyButton btOptions;
    public MyButton btScores;
    public MyButton btAchievements;
    public MyButton btRate;
    public MyButton btMoreGames;

    private int nextShowUI;

    // Use this for initialization
    void Start()
    {
        // The default clip is registered again under the move-out name, and rewindAnimation(false)
        // plays it backwards from its end, so moving out is the default clip in reverse.
        AnimationClip animClip = animation.clip;
        animation.AddClip(animClip , "MianMenu_MoveOut");
    }

    // Update is called once per frame
    void Update()
    {
        // While the game state is Over, clicks and Escape are ignored.
        if(GameState.state == GameState.State.Over)
            return;

        if(btPlay.isClick)
        {
            btPlay.isClick = false;
            nextShowUI = showPlayUI;
            // If several buttons report a click in the same frame, each overwrites nextShowUI and
            // calls hide() again, so the last one checked decides the next screen.
            hide();
        }
        
        if(btStore.isClick)
        {
            btStore.isClick = false;
            
            nextShowUI = showStoreUI;
            hide();
        }

        if(btOptions.isClick)
        {
            btOptions.isClick = false;
            nextShowUI = showOptionsUI;
            hide();
        }

        if(btScores.isClick)
        {
            btScores.isClick = false;
            nextShowUI = showScoresUI;
            hide();
        }

        if(btAchievements.isClick)
        {
            btAchievements.isClick = false;
            nextShowUI = showAchievementUI;
            hide();
        }

        if(btRate.isClick)
        {
            btRate.isClick = false;
            if(!GameController.isDebugMode)
            {
                GameController.currentActivity.Call("internalDirectToMarket");
            }
        }

        if(btMoreGames.isClick)
        {
            btMoreGames.isClick = false;
            if(!GameController.isDebugMode)
            {
                GameController.currentActivity.Call("internalMoreGames");
            }
        }

        if(Input.GetKeyDown( KeyCode.Escape ))
        {
            Application.Quit();
        }
    }

    public void show()
    {
        gameObject.SetActiveRecursively(true);
        setButtonsEnable(false);
        
        // Sets forward speed on the move-in clip before it plays.
        rewindAnimation(true);
        animation.Play("MianMenu_MoveIn");
        
        // The buttons stay disabled until the coroutine enables them again after timeMoveIn.
        waitMoveIn();
        
        nextShowUI = 0;
    }

    public void hide()
    {
        setButtonsEnable(false);
        rewindAnimation(false);
        animation.Play("MianMenu_MoveOut");
        
        waitMoveOut();
    }

    private void waitMoveIn()
    {
        // The coroutine is started by name so it can be stopped by name first, which leaves only
        // one pending timer, restarted from the full wait.
        StopCoroutine("waitFuncMoveIn");
        StartCoroutine("waitFuncMoveIn",timeMoveIn);
    }

    IEnumerator waitFuncMoveIn( float waitTime )
    {
        yield return new WaitForSeconds(waitTime);
        setButtonsEnable(true);
    }

    private void waitMoveOut()
    {
        StopCoroutine("waitFuncMoveOut");
        StartCoroutine("waitFuncMoveOut",timeMoveOut);
    }

    IEnumerator waitFuncMoveOut( float waitTime )
    {
        yield return new WaitForSeconds(waitTime);
        setButtonsEnable(true);
        gameObject.SetActiveRecursively(false);
        showNextUI(nextShowUI);
    }

    private void rewindAnimation(bool isIn)
    {
        if(isIn)
        {
            animation["MianMenu_MoveIn"].speed = 1f;
        }
        else
        {
            // normalizedTime 1 with speed -1 plays the clip from its last frame back to its first.
            animation["MianMenu_MoveOut"].normalizedTime = 1f;
            animation["MianMenu_MoveOut"].speed = -1f;
        }
    }

    private void showNextUI( int index )
    {
        switch(index)
        {
            case showPlayUI:
                // Play and Store both open the store screen, Play with EnterForPlay and false,
                // Store with EnterForSelect and true.
                uiCtrl.uiStore.show( UIStore.EnterMode.EnterForPlay , false );
                break;
            case showStoreUI:
                uiCtrl.uiStore.show( UIStore.EnterMode.EnterForSelect , true );
                break;
            case showOptionsUI:
                uiCtrl.uiOptions.show();
                break;
            case showScoresUI:
                uiCtrl.uiScores.show();
                break;
            case showAchievementUI:
                uiCtrl.uiAchievements.show();
                break;
        }
    }

    private void setButtonsEnable( bool enable )
    {
        if(enable)
        {
            btPlay.state = ButtonState.Normal;
            btStore.state = ButtonState.Normal;
            btOptions.state = ButtonState.Normal;
            btScores.state = ButtonState.Normal;
            btAchievements.state = ButtonState.Normal;
            btRate.state = ButtonState.Normal;
            btMoreGames.state = ButtonState.Normal;
        }
        else
        {
            btPlay.state = ButtonState.Disable;
            btStore.state = ButtonState.Disable;
            btOptions.state = ButtonState.Disable;
            btScores.state = ButtonState.Disable;
            btAchievements.state = ButtonState.Disable;
            btRate.state = ButtonState.Disable;
            btMoreGames.state = ButtonState.Disable;
        }
    }
}
