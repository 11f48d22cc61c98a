using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shows and hides the screens, each a component on its own GameObject, as GameController's state
/// changes, keeps the score table at a game over, and shows the hint for an earned achievement.
/// Scene: gameCtrl; the screens uiMainMenu, uiStore, uiOptions, uiScores, uiAchievements,
/// uiPlaying, uiSaveMe, uiGameOver, uiReadyGo; achievementHintObject with its GUIText
/// achievementHintText (off at start).
/// </summary>
public class UIController : MonoBehaviour
{
    public static UIController instance;

    public GameController gameCtrl;
    public UIMainMenu uiMainMenu;
    public UIStore uiStore;
    public UIOptions uiOptions;
    public UIScores uiScores;
    public UIAchievements uiAchievements;
    public UIPlaying uiPlaying;
    public UISaveMe uiSaveMe;
    public UIGameOver uiGameOver;
    public UIReadyGo uiReadyGo;

    public GameObject achievementHintObject;
    public GUIText achievementHintText;

    // Set once the save-me screen has been offered in this run: no second one.
    public bool hasUseLife = false;

    // The run's score as it went into the table at the last game over.
    private int lastScore;

    private const float achievementHintTime = 3.0f;
    private float achievementHintTimeFlag;
    private Queue<string> achievementHints = new Queue<string>();

    void Awake()
    {
        instance = this;
        // The list is static and outlives the scene: keep only this scene's controller in it.
        AchievementsSystem.unRegisterAllObtainAchievementMethod();
        AchievementsSystem.registerObtainAchievementMethod(onObtainAchievement);
    }

    void Update()
    {
        // Each earned achievement's hint stays up for achievementHintTime, one after another.
        if (achievementHintTimeFlag > 0)
        {
            achievementHintTimeFlag -= Time.deltaTime;
            return;
        }

        if (achievementHints.Count > 0)
        {
            achievementHintText.text = achievementHints.Dequeue();
            achievementHintObject.SetActiveRecursively(true);
            achievementHintTimeFlag = achievementHintTime;
        }
        else if (achievementHintObject.active)
        {
            achievementHintObject.SetActiveRecursively(false);
        }
    }

    private void onObtainAchievement(ACHIVMENT_TYPE type)
    {
        AchievementsSystem.AchievementsContent content = AchievementsSystem.achievementsContents[(int)type];
        GameData.saveGoldAmounts(GameData.goldAmounts + content.bonus);
        uiStore.updateCoins();
        achievementHints.Enqueue(content.name + "\n+" + content.bonus);
    }

    public bool isAchievementsHinting()
    {
        return achievementHintObject.active || achievementHints.Count > 0;
    }

    private void hideScreens()
    {
        uiMainMenu.gameObject.SetActiveRecursively(false);
        uiStore.gameObject.SetActiveRecursively(false);
        uiOptions.gameObject.SetActiveRecursively(false);
        uiScores.gameObject.SetActiveRecursively(false);
        uiAchievements.gameObject.SetActiveRecursively(false);
        uiSaveMe.gameObject.SetActiveRecursively(false);
        uiGameOver.gameObject.SetActiveRecursively(false);
        uiReadyGo.hide();
        uiPlaying.hide();
    }

    public void play()
    {
        hasUseLife = false;
        hideScreens();
        uiPlaying.show();
    }

    public void pause()
    {
    }

    public void resume()
    {
    }

    public void retry()
    {
        // The game over screen, if up, goes in onOverExit.
        hasUseLife = false;
        uiPlaying.show();
    }

    public void backToMenu()
    {
        hideScreens();
        uiMainMenu.show();
    }

    public void backToStore()
    {
        hideScreens();
        uiStore.show(UIStore.EnterMode.EnterForPlay);
    }

    public void backToOver()
    {
        uiGameOver.show();
    }

    public void gameOver()
    {
        int score = (int)UIPlaying.score;
        if (!hasUseLife)
        {
            uiPlaying.isNewBest = score > GameData.getTopScore();
            GameData.insertScore(score);
        }
        else
        {
            // After a save-me the run's entry is already in the table: it is replaced.
            if (score > GameData.getTopScore())
            {
                uiPlaying.isNewBest = true;
            }
            GameData.replaceScore(score, lastScore);
        }
        lastScore = score;

        uiPlaying.hideButtons();
        uiGameOver.show();
    }

    public void saveMe()
    {
        hasUseLife = true;
        uiSaveMe.show();
    }

    public void shiftUp()
    {
        uiPlaying.shiftUp();
    }

    public void onPurchaseSuccess(int gold)
    {
        uiStore.updateCoins();
        uiSaveMe.updateCoins();
    }

    public void onUIEnter()
    {
    }

    public void onPrepareEnter()
    {
        uiReadyGo.show();
    }

    public void onPlayEnter()
    {
    }

    public void onCrashEnter()
    {
    }

    public void onRecoverEnter()
    {
    }

    public void onOverEnter()
    {
    }

    public void onPauseEnter()
    {
        uiPlaying.showPauseScreen();
    }

    public void onUIExit()
    {
    }

    public void onPrepareExit()
    {
        uiReadyGo.hide();
    }

    public void onPlayExit()
    {
    }

    public void onCrashExit()
    {
    }

    public void onRecoverExit()
    {
    }

    public void onOverExit()
    {
        if (uiGameOver.gameObject.active)
        {
            uiGameOver.hide();
        }
    }

    public void onPauseExit()
    {
        uiPlaying.hidePauseScreen();
    }
}
