/*
 * Immediate-mode slider that starts collapsed as a title button. Once opened, it shows a
 * horizontal or vertical slider over plus or minus range and a text field for the value. The title
 * then toggles an option row that zeroes the value, edits range and length, or hides the slider
 * again. resetPos recomputes every rect from position, type and length, and init and each setter
 * call it after changing these. onGUI takes the caller's value and returns the possibly edited one
 * on each pass.
 */
using UnityEngine;

public class BW_Slider
{
	/// <summary>
	/// Type is a bool: false is horizontal, true is vertical.
	/// </summary>
	public static bool GUI_TYPE_HORIZONTAL = false;
	public static bool GUI_TYPE_VERTICAL = true;
	public static float GUI_HEIGHT = 20.0f;
	public static float GUI_TITLE_WIDTH = 40.0f;
	public static float GUI_TEXT_WIDTH = 60.0f;
	private static float GUI_OPT_HEIGHT = 20.0f;
	private static float GUI_OPT_WIDTH = 40.0f;

	public float value;
	
	private Vector2 position;
	private float length;
	private bool type;
	public float range;
	public string title;
	
	private bool sliderFlag = false;
	private Rect switchPos;
	
	private Rect titlePos;
	private Rect sliderPos;
	private Rect textPos;


	private bool optionFlag = false;
	private Rect zeroPos;
	private Rect typeSwitchPos;
	private Rect rangeTitlePos;
	private Rect rangePos;
	private Rect lengthTitlePos;
	private Rect lengthPos;
	private Rect cancelSliderPos;
	private float tmpLength;
	
	private GUIStyle fontStyle;

	public void init(float posX, float posY, bool initType, float initLength, float initRange, string initTitle)
	{
		position.x = posX;
		position.y = posY;
		type = initType;
		tmpLength = length = initLength;
		range = initRange;
		title = initTitle;
		
		resetPos();
		
		fontStyle = new GUIStyle();
		fontStyle.alignment = TextAnchor.MiddleRight;
	}

	public void resetPos()
	{
		float maxLength;
		if(type == GUI_TYPE_VERTICAL)
			maxLength = Screen.height - position.y;
		else
			maxLength = Screen.width - position.x;
		// Clamps length so the control fits between its start position and the screen edge along
		// its axis.
		length = length < maxLength ? length : maxLength;
		
		switchPos.x = titlePos.x = position.x;
		switchPos.y = titlePos.y = position.y;
		switchPos.width = titlePos.width = GUI_TITLE_WIDTH;
		switchPos.height = titlePos.height = GUI_HEIGHT;
		
		if(type == GUI_TYPE_HORIZONTAL)
		{
			sliderPos.x = titlePos.x + titlePos.width;
			sliderPos.y = position.y;
			// The track gets what remains after the title and value text: a length of 300 gives
			// 200.
			sliderPos.width = length - GUI_TITLE_WIDTH - GUI_TEXT_WIDTH;
			sliderPos.height = GUI_HEIGHT;
			
			textPos.x = sliderPos.x + sliderPos.width;
			textPos.y = position.y;
			textPos.width = GUI_TEXT_WIDTH;
			textPos.height = GUI_HEIGHT;

			// Options sit in a row starting at the slider's left end, while hide is aligned to the
			// slider's right end.
			cancelSliderPos.width = lengthPos.width = lengthTitlePos.width = rangeTitlePos.width = rangePos.width = zeroPos.width = GUI_OPT_WIDTH;
			cancelSliderPos.height = lengthPos.height = lengthTitlePos.height = rangeTitlePos.height = rangePos.height = zeroPos.height = GUI_OPT_HEIGHT;
			zeroPos.x = sliderPos.x;
			rangeTitlePos.x = zeroPos.x + zeroPos.width;
			rangePos.x = rangeTitlePos.x + rangeTitlePos.width;
			lengthTitlePos.x = rangePos.x + rangePos.width;
			lengthPos.x = lengthTitlePos.x + lengthTitlePos.width;
			cancelSliderPos.x = sliderPos.x + sliderPos.width - cancelSliderPos.width;
			
			// if the options go below the title or not
			if(position.y + GUI_HEIGHT + GUI_OPT_HEIGHT < Screen.height)
			{
				cancelSliderPos.y = lengthTitlePos.y = lengthPos.y = rangePos.y = rangeTitlePos.y = zeroPos.y = titlePos.y + titlePos.height;
			}
			else
			{
				cancelSliderPos.y =lengthTitlePos.y = lengthPos.y = rangePos.y = rangeTitlePos.y = zeroPos.y = titlePos.y - titlePos.height;
			}
		}
		else
		{
			sliderPos.x = position.x;
			sliderPos.y = titlePos.y + titlePos.height;
			sliderPos.width = GUI_HEIGHT;
			// The vertical track leaves room for the title above it and the value text below.
			sliderPos.height = length - GUI_HEIGHT * 2;
			
			textPos.x = position.x;
			textPos.y = sliderPos.y + sliderPos.height;
			textPos.width = GUI_TEXT_WIDTH;
			textPos.height = GUI_HEIGHT;
			cancelSliderPos.width = lengthPos.width = lengthTitlePos.width = rangeTitlePos.width = rangePos.width = zeroPos.width = GUI_OPT_WIDTH;
			cancelSliderPos.height = lengthPos.height = lengthTitlePos.height = rangeTitlePos.height = rangePos.height = zeroPos.height = GUI_OPT_HEIGHT;
			zeroPos.y = sliderPos.y;
			rangeTitlePos.y = zeroPos.y + zeroPos.height;
			rangePos.y = rangeTitlePos.y + rangeTitlePos.height;
			lengthTitlePos.y = rangePos.y + rangePos.height;
			lengthPos.y = lengthTitlePos.y + lengthTitlePos.height;
			cancelSliderPos.y = sliderPos.y + sliderPos.height - cancelSliderPos.height;
			
			// if the options go on the right of the title or not
			if(position.x + GUI_TITLE_WIDTH + GUI_OPT_WIDTH < Screen.width)
			{
				cancelSliderPos.x = lengthTitlePos.x = lengthPos.x = rangeTitlePos.x = rangePos.x = zeroPos.x = titlePos.x + titlePos.width;
			}
			else
			{
				cancelSliderPos.x = lengthTitlePos.x = lengthPos.x = rangeTitlePos.x = rangePos.x = zeroPos.x = titlePos.x - titlePos.width;
			}
		}
	}

	public void setLength(float newLength)
	{
		length = newLength;
		resetPos();
	}
	
	public void setPosition(Vector2 newPosition)
	{
		position = newPosition;
		resetPos();
	}
	
	public void setType(bool newType)
	{
		type = newType;
		resetPos();
	}

	// Text that is not a number yet, such as an emptied field or a lone minus, keeps the old value.
	private static float parseOr(string text, float oldValue)
	{
		float newValue;
		return float.TryParse(text, out newValue) ? newValue : oldValue;
	}

	public float onGUI(float newValue)
	{
		value = newValue;
		if(sliderFlag)
		{
			if(GUI.Button(titlePos, title))
				optionFlag = !optionFlag;
			
			// move in range
			if(type == GUI_TYPE_HORIZONTAL)
				value = GUI.HorizontalSlider(sliderPos, value, -range, range);
			else
				value = GUI.VerticalSlider(sliderPos, value, -range, range);

			// manual input
			value = parseOr(GUI.TextField(textPos, value.ToString()), value);

			if(optionFlag)
			{
				if(GUI.Button(zeroPos, "clear"))
					value = 0f;

				GUI.Label(rangeTitlePos, "range", fontStyle);
				range = parseOr(GUI.TextField(rangePos, range.ToString()), range);
				GUI.Label(lengthTitlePos, "length", fontStyle);
				tmpLength = parseOr(GUI.TextField(lengthPos, tmpLength.ToString()), tmpLength);
				// Only a change of more than 10 pixels from the current length relayouts; smaller
				// edits stay in tmpLength.
				if(Mathf.Abs(tmpLength - length) > 10f)
				{
					length = tmpLength;
					resetPos();
				}

				// Hiding collapses to the title button and leaves optionFlag as it is, so the
				// options reappear when the slider is reopened.
				if(GUI.Button(cancelSliderPos, "hide"))
					sliderFlag = false;

			}
		}
		else
		{
			if(GUI.Button(switchPos, title))
				sliderFlag = true;
		}
		return value;
	}
}
