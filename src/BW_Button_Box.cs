/*
 * Draws a grid of numbered buttons and returns the index of the one pressed this GUI pass; init
 * must run first to set the cell size.
 */
using UnityEngine;

public class BW_Button_Box
{
	public static int NULL_BUTTON_CLICK = -1;
	public Vector2 position;
	public int posX;
	public int poxY; 
	public int width;
	public int height;
	public int col;
	public int row;
	
	private int singleWidth;
	private int singleHeight;

	public void init(int initPosX, int initPosY, int initWidth, int initHeight, int initCol, int initRow)
	{
		position.x = initPosX;
		position.y = initPosY;
		width = initWidth;
		height = initHeight;
		col =initCol;
		row = initRow;
		// Integer division, so 100 pixels over 3 columns gives 33-pixel cells.
		singleWidth = width / col;
		singleHeight = height / row;
	}
	
	public int OnGUI(bool enable)
	{
		for(int j=0;j<row;j++)
			for(int i=0;i<col;i++)
				if(GUI.Button(new Rect(position.x + i * singleWidth, position.y + j * singleHeight, singleWidth, singleHeight), (j*col+i).ToString()))
				{
					// Row-major index: with 3 columns, row 1 column 2 returns 5, matching its
					// label.
					return j*col +i;
				}
		return NULL_BUTTON_CLICK;
	}
}
