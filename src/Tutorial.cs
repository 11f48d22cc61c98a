/*
 * Runs a four-step tutorial of steering, tapping, score and items, then hands the game to the
 * Prepare state. Each step plays an enter animation. The first two steps wait for it to end and
 * for player input; the last two wait only for it to end. A 1-second coroutine then plays the exit
 * animation and sets a flag, and Update advances once that exit animation has finished. Step 5
 * waits one more second before Update ends the tutorial and destroys this object.
 */
using System;
using System.Collections;
using UnityEngine;

public class Tutorial : MonoBehaviour
{
    public static Tutorial instance = null;

    private const int state_steering_1 = 1;

    private const int state_taping_2 = 2;

    private const int state_score_3 = 3;

    private const int state_item_4 = 4;

    private const int state_tutotialOver = 5;

    /// <summary>
    /// Holds 1 to 5 from the state constants. setState changes it and plays the step's enter
    /// animation.
    /// </summary>
    public int currentState = state_steering_1;

    public GameObject tutorial_1_steer;

    public GameObject tutorial_2_tap;

    public GameObject tutorial_3_score;

    public GameObject tutorial_4_item;

    private bool hasUserSteer;

    private bool hasTap;

    private bool hasPlaySteerExit;

    private bool hasPlayTapExit;

    private bool hasPlayOverScoreEnter;

    private bool hasPlayScoreExit;

    private bool hasPlayOverItemEnter;

    private bool hasPlayItemExit;

    private bool isNeedOver;

    private MyButton btPause;

    private bool hasPlayCarEngine;

    private void Start()
    {
        Tutorial.instance = this;
        this.btPause = GameController.instance.uiCtrl.uiPlaying.btPause;
        // The pause button stays hidden for the whole tutorial and is shown again when it ends.
        this.btPause.gameObject.active = false;
        this.setState(state_steering_1);
    }

    private void Update()
    {
        // The engine sound starts on the first Update only.
        if (!this.hasPlayCarEngine)
        {
            AudioController.playSound(AudioName.Car_SpeedNormal);
            this.hasPlayCarEngine = true;
        }
        switch (this.currentState)
        {
            case state_steering_1:
                // Input is ignored while the enter animation still plays. hasUserSteer stops a
                // held tilt from starting the delay coroutine again on later frames.
                if (!this.tutorial_1_steer.animation.IsPlaying("Tutorial_1_steer_Enter") && !this.hasUserSteer && this.isUserSteer())
                {
                    this.hasUserSteer = true;
                    base.StartCoroutine("delayPlayExitAnimation", 1);
                }
                // Advances only after the exit animation has both started (flag set in the
                // coroutine) and stopped playing.
                if (this.hasPlaySteerExit && !this.tutorial_1_steer.animation.IsPlaying("Tutorial_1_steer_Exit"))
                {
                    this.setState(state_taping_2);
                }
                break;
            case state_taping_2:
                if (!this.tutorial_2_tap.animation.IsPlaying("Tutorial_2_Tap_Enter") && !this.hasTap && this.isUserTap())
                {
                    this.hasTap = true;
                    base.StartCoroutine("delayPlayExitAnimation", 1);
                }
                if (this.hasPlayTapExit && !this.tutorial_2_tap.animation.IsPlaying("Tutorial_2_Tap_Exit"))
                {
                    this.setState(state_score_3);
                }
                break;
            case state_score_3:
                if (!this.hasPlayOverScoreEnter && !this.tutorial_3_score.animation.IsPlaying("Tutorial_3_Score_Enter"))
                {
                    this.hasPlayOverScoreEnter = true;
                    base.StartCoroutine("delayPlayExitAnimation", 1);
                }
                if (this.hasPlayScoreExit && !this.tutorial_3_score.animation.IsPlaying("Tutorial_3_Score_Exit"))
                {
                    this.setState(state_item_4);
                }
                break;
            case state_item_4:
                if (!this.hasPlayOverItemEnter && !this.tutorial_4_item.animation.IsPlaying("Tutorial_4_Item_Enter"))
                {
                    this.hasPlayOverItemEnter = true;
                    base.StartCoroutine("delayPlayExitAnimation", 1);
                }
                if (this.hasPlayItemExit && !this.tutorial_4_item.animation.IsPlaying("Tutorial_4_Item_Exit"))
                {
                    this.setState(state_tutotialOver);
                }
                break;
        }
        if (this.isNeedOver && GameState.state == GameState.State.Tutorial)
        {
            GameData.setFirstInGameToFalse();
            GameController.instance.setState(GameState.State.Prepare);
            GameController.instance.uiCtrl.uiReadyGo.show();
            EventManager.onGameStart();
            // Destroy takes effect after this frame's updates, so the lines below still run on
            // this component.
            UnityEngine.Object.Destroy(base.gameObject);
            this.btPause.gameObject.active = true;
            CarController.instance.currentCar.resetState();
        }
    }

    private void setState(int state)
    {
        this.currentState = state;
        switch (state)
        {
            case state_steering_1:
                this.tutorial_1_steer.animation.Play("Tutorial_1_steer_Enter");
                break;
            case state_taping_2:
                this.tutorial_2_tap.animation.Play("Tutorial_2_Tap_Enter");
                break;
            case state_score_3:
                this.tutorial_3_score.animation.Play("Tutorial_3_Score_Enter");
                break;
            case state_item_4:
                this.tutorial_4_item.animation.Play("Tutorial_4_Item_Enter");
                break;
            case state_tutotialOver:
                base.StartCoroutine("tutorialOver");
                break;
        }
    }

    /// <summary>
    /// Reads currentState after the wait, so the exit animation and flag belong to whichever step
    /// is current a second later.
    /// </summary>
    private IEnumerator delayPlayExitAnimation(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        switch (this.currentState)
        {
            case state_steering_1:
                this.tutorial_1_steer.animation.Play("Tutorial_1_steer_Exit");
                this.hasPlaySteerExit = true;
                break;
            case state_taping_2:
                this.tutorial_2_tap.animation.Play("Tutorial_2_Tap_Exit");
                this.hasPlayTapExit = true;
                break;
            case state_score_3:
                this.tutorial_3_score.animation.Play("Tutorial_3_Score_Exit");
                this.hasPlayScoreExit = true;
                break;
            case state_item_4:
                this.tutorial_4_item.animation.Play("Tutorial_4_Item_Exit");
                this.hasPlayItemExit = true;
                break;
        }
    }

    /// <summary>
    /// Sets isNeedOver one second after step 5 begins; Update then finishes the tutorial.
    /// </summary>
    private IEnumerator tutorialOver()
    {
        yield return new WaitForSeconds(1f);
        this.isNeedOver = true;
    }

    private bool isUserSteer()
    {
        // Steering counts on the frame S or A is pressed, or while tilt on y exceeds 0.2 in either
        // direction. For example, -0.25 counts and 0.15 does not.
        if (Input.GetKeyDown(KeyCode.S) || Input.GetKeyDown(KeyCode.A))
        {
            return true;
        }
        if (Mathf.Abs(Input.acceleration.y) > 0.2f)
        {
            return true;
        }
        return false;
    }

    private bool isUserTap()
    {
        // A tap counts while W is held or while any touch is on the screen.
        if (Input.GetKey(KeyCode.W))
        {
            return true;
        }
        if (Input.touchCount > 0)
        {
            return true;
        }
        return false;
    }
}
