/*
 * Shows the high-score table: show() fills one score text and one car-name text per slot from
 * GameData, and Back or Escape hides it and reopens the main menu.
 */
using UnityEngine;

public class UIScores : MonoBehaviour
{
    public UIController uiCtrl;
    public MyButton btBack;
    public GUIText[] scores;
	public GUIText[] names;
	private string[] carsName = new string[]{"Tiny Bee","Blue Bird","Snow White","Rose Flame","Silver Star","Hot Sand","Dark Knight"};
    
	void Update()
    {
		//收到返回键
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			hide();
            uiCtrl.uiMainMenu.show();
		}
		
		//点击到返回按钮
		if(btBack.isClick)
        {
			btBack.isClick = false;
			
			hide();
            uiCtrl.uiMainMenu.show();
		}
	}
	
	public void show()
    {		
		gameObject.SetActiveRecursively(true);
        
        for (int i = 0; i < GameData.SCENE_SCORE_COUNT; i++)
        {
            scores[i].text = GameData.scores[i].ToString();
			// A score of 0 marks an empty slot and gets a placeholder instead of a car name.
			if(GameData.scores[i]==0)
			{
				names[i].text = "      -- --";
			}
			else {
				// carsScore[i] indexes carsName, so it must be a car number from 0 to 6.
				names[i].text = carsName[GameData.carsScore[i]];
			}
        }
	}
	
	public void hide()
    {		
		gameObject.SetActiveRecursively(false);
	}
}
