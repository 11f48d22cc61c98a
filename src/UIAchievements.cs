using UnityEngine;

/// <summary>
/// The 40 achievements, one row each in a UIList: name and progress, description, bonus, earned.
/// Scene: uiCtrl; btBack; list (the UIList under this screen, with its listCamera; topItem and
/// bottomItem are set here); itemTemplate, a row prefab: a GUITexture whose pixelInset (y = 0)
/// gives the row height, with GUIText children named "Name", "Describe", "Bonus" and "Earned".
/// </summary>
public class UIAchievements : MonoBehaviour
{
    public UIController uiCtrl;
    public MyButton btBack;
    public UIList list;
    public GameObject itemTemplate;

    private GameObject[] items;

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
	}

	private void createItems()
	{
		int count = AchievementsSystem.achievementsContents.Length;
		float height = itemTemplate.guiTexture.pixelInset.height / list.listCamera.pixelHeight;
		Vector3 pos = itemTemplate.transform.position;
		items = new GameObject[count];

		//第一个在最上面，最后一个的底边在列表底部
		for (int i = 0; i < count; i++)
		{
			items[i] = Instantiate(itemTemplate) as GameObject;
			items[i].transform.parent = list.transform;
			items[i].transform.position = new Vector3(pos.x, (count - 1 - i) * height, pos.z);
		}

		list.topItem = items[0].guiTexture;
		list.bottomItem = items[count - 1].guiTexture;
	}

	private void updateItems()
	{
		for (int i = 0; i < items.Length; i++)
		{
			AchievementsSystem.AchievementsContent content = AchievementsSystem.achievementsContents[i];
			Transform item = items[i].transform;
			item.Find("Name").guiText.text = content.name + AchievementsSystem.getAchievementProgress((ACHIVMENT_TYPE)i);
			item.Find("Describe").guiText.text = content.describe;
			item.Find("Bonus").guiText.text = "Bonus: " + content.bonus;
			item.Find("Earned").guiText.text = GameData.achivements[i] ? "Earned" : "Not earned";
		}
	}

	public void show()
    {
		gameObject.SetActiveRecursively(true);

		if (items == null)
		{
			createItems();
		}
		updateItems();
		list.show();
	}

	public void hide()
    {
		gameObject.SetActiveRecursively(false);
	}
}
