/*
 * Keeps the most recent log lines in a fixed ring buffer and writes them under the object's name
 * into a GUIText, with buttons to pause, clear and hide.
 */
using UnityEngine;

public class BW_Info_Printer : BW_Infomations
{
	private int head; // point to the first available char
	private int tail; // point to the first un-available char
	private string[] infos;
	
	/// <summary>
	/// The ring keeps one slot free, so at most INFO_COUNT - 1 lines show; 16 keeps 15.
	/// </summary>
	public int INFO_COUNT = 16;
	
	protected override void init()
	{
		infoType = BW_INFO_TYPE.BW_INFO_PRINTER;
		infoName = this.name;
		guiText.text = infoName;
		infos = new string[INFO_COUNT];
	}
	
	protected override void addListener()
	{
		BW_Info_Controler.addListener(this);
	}
	
	public void clear()
	{
		head = tail = 0;
	}
	public bool isEmpty()
	{
		return head == tail;
	}
	public bool isFull()
	{
		return (tail + 1)%(INFO_COUNT) == head;
	}
	
	
	// for convenient to Write Logs
	public void display(string str)
	{
		infos[tail ++] = str;
		// corret head pointer
		if(tail >= INFO_COUNT)
			tail = 0;
		// When tail catches up with head the ring is full, so head moves on and the oldest line is
		// dropped.
		if(tail == head)
		{
			head ++;
			head = (head >= INFO_COUNT) ? 0 : head;
		}
		
		// While paused, lines are still stored but not redrawn.
		if(!isPaused)
			show();
	}
	
	/*********** GUI **********/
	// debug for developer
	public void OnGUI()
	{
		if(GUI.Button(new Rect(screenPosition.x, screenPosition.y - BW_INFO_COMMON_BUTTON_HEIGHT, BW_INFO_COMMON_BUTTON_WIDTH, BW_INFO_COMMON_BUTTON_HEIGHT), "P"))
		{
			pause();
		}
		if(GUI.Button(new Rect(screenPosition.x + 50, screenPosition.y - BW_INFO_COMMON_BUTTON_HEIGHT, BW_INFO_COMMON_BUTTON_WIDTH, BW_INFO_COMMON_BUTTON_HEIGHT), "C"))
		{
			clear();
			show();
		}
		if(GUI.Button(new Rect(screenPosition.x + 100, screenPosition.y - BW_INFO_COMMON_BUTTON_HEIGHT, BW_INFO_COMMON_BUTTON_WIDTH, BW_INFO_COMMON_BUTTON_HEIGHT), "H"))
		{
			hide();
		}
	}
	
	public override void show()
	{
		string str = infoName + "\n";
		int i;
		// Walks from head to tail with wraparound, oldest line first.
		for(i = head; i != tail; i = (i + 1) % INFO_COUNT)
		{
			str = str + infos[i] + "\n";
		}
		guiText.text = str;
	}
	public override void hide()
	{
		// Toggles, so the same call both hides and reshows the text.
		isHided = !isHided;
		guiText.enabled = !isHided;
	}
}
