using UnityEngine;

/// <summary>
/// Options: sound, music, control (novice / expert) and hand (right / left), each saved at once.
/// Scene: uiCtrl; the buttons btBack, btSound, btMusic, btControl, btHand; one GUIText per toggle
/// (soundText, musicText, controlText, handText) showing its current value.
/// </summary>
public class UIOptions : MonoBehaviour
{
    public UIController uiCtrl;
    public MyButton btBack;
    public MyButton btSound;
    public MyButton btMusic;
    public MyButton btControl;
    public MyButton btHand;
    public GUIText soundText;
    public GUIText musicText;
    public GUIText controlText;
    public GUIText handText;

	void Update()
    {
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			hide();
            uiCtrl.uiMainMenu.show();
		}

		if(btBack.isClick)
        {
			btBack.isClick = false;

			hide();
            uiCtrl.uiMainMenu.show();
		}

		if(btSound.isClick)
		{
			btSound.isClick = false;
			GameData.saveSound(!GameData.isSounding);
			save();
		}

		if(btMusic.isClick)
		{
			btMusic.isClick = false;
			GameData.saveMusic(!GameData.isMusicing);
			save();
		}

		if(btControl.isClick)
		{
			btControl.isClick = false;
			GameData.saveControl(!GameData.isControlNovice);
			save();
		}

		if(btHand.isClick)
		{
			btHand.isClick = false;
			GameData.saveHand(!GameData.isRightHand);
			save();
		}
	}

	private void save()
	{
		GameData.saveData();
		updateTexts();
	}

	private void updateTexts()
	{
		soundText.text = "Sound: " + (GameData.isSounding ? "On" : "Off");
		musicText.text = "Music: " + (GameData.isMusicing ? "On" : "Off");
		controlText.text = "Control: " + (GameData.isControlNovice ? "Novice" : "Expert");
		handText.text = "Hand: " + (GameData.isRightHand ? "Right" : "Left");
	}

	public void show()
    {
		gameObject.SetActiveRecursively(true);
		updateTexts();
	}

	public void hide()
    {
		gameObject.SetActiveRecursively(false);
	}
}
