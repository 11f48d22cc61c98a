/*
 * Places a camera's viewport as a normalized rect, titles it and draws a button that toggles the
 * camera on and off. The cameraScreenRect setter clamps the rect and records its requested size.
 * The screenPosition setter reuses that size when a pixel position moves the viewport.
 */
using UnityEngine;

public class BW_Info_Camera : BW_Infomations
{
	public GUIText title;

	private const float TITLE_HEIGHT = 0.05f;

	public Rect CameraScreenRect;
	private Rect _cameraScreenRect;

	public Rect cameraScreenRect
	{
		get
		{
			return _cameraScreenRect;
		}
		set
		{
			_cameraScreenRect = value;
			// Keeps the rect inside the right edge: x 0.7 with width 0.5 becomes width 0.3.
			_cameraScreenRect.width = 1 - _cameraScreenRect.x < _cameraScreenRect.width ? (1 - _cameraScreenRect.x) : _cameraScreenRect.width;
			_cameraScreenRect.height = 1 - _cameraScreenRect.y < _cameraScreenRect.height ? (1 - _cameraScreenRect.y) : _cameraScreenRect.height;
			CameraScreenRect = _cameraScreenRect;
			// Stores the unclamped requested size, so a later move toward the left can regrow the
			// rect up to it.
			screenOrgArea.x = value.width;
			screenOrgArea.y = value.height;
			_screenPosition.x = _cameraScreenRect.x * Screen.width;
			// Viewport y runs up from the bottom, while this pixel y runs down from the top as GUI
			// coordinates do.
			_screenPosition.y = (1 - _cameraScreenRect.y) * Screen.height;
		}
	}
	public Color backgroundColor;

	private Vector2 screenOrgArea;

	public override Vector2 screenPosition
	{
		get
		{
			return _screenPosition;
		}
		set
		{
			_screenPosition = value;
			_cameraScreenRect.x = _screenPosition.x / Screen.width;
			_cameraScreenRect.y = 1 - _screenPosition.y / Screen.height;
			_cameraScreenRect.width = 1 - _cameraScreenRect.x < screenOrgArea.x ? (1 - _cameraScreenRect.x) : screenOrgArea.x;
			_cameraScreenRect.height = 1 - _cameraScreenRect.y < screenOrgArea.y ? (1 - _cameraScreenRect.y) : screenOrgArea.y;
		}
	}

	protected override void init()
	{
		infoType = BW_INFO_TYPE.BW_INFO_CAMERA;
		infoName = this.name;
		// Sends the public rect through the clamping setter before the camera uses it.
		cameraScreenRect = CameraScreenRect;
		camera.rect = cameraScreenRect;
		camera.ViewportToScreenPoint(new Vector3(cameraScreenRect.x, cameraScreenRect.y, 0));
		camera.backgroundColor = backgroundColor;
		title.text = this.name;
		title.transform.rotation = Quaternion.identity;
		title.transform.position = new Vector3(cameraScreenRect.x, cameraScreenRect.y + TITLE_HEIGHT, 1);
	}

	protected override void addListener()
	{
		BW_Info_Controler.addListener(this);
	}

	public override void hide()
	{
		isHided = !isHided;
		camera.enabled = !isHided;
	}

	public override void show()
	{
	}

	/************* GUI **************/
	public void OnGUI()
	{
		// Puts the button at the viewport's top-left corner in GUI coordinates, whose top edge is
		// (1 - y - height) of the screen height.
		if(GUI.Button(new Rect(screenPosition.x, (1 - _cameraScreenRect.y - _cameraScreenRect.height) * Screen.height, BW_INFO_COMMON_BUTTON_WIDTH, BW_INFO_COMMON_BUTTON_HEIGHT), "H"))
		{
			hide();
		}
	}
}
