using UnityEngine;

public enum ButtonState
{
    Normal,
    Actived,
    Disable
}

/// <summary>
/// A button drawn by the GUITexture on its own object. A touch that begins on it and ends on it
/// sets isClick, unless the button is Disable; the screen reads and clears isClick.
/// Scene: put it on an object with a GUITexture; normalColor and activedColor may be set.
/// </summary>
public class MyButton : MonoBehaviour
{
    public delegate void StateMethod(int buttonId);

    public ButtonState state = ButtonState.Normal;
    public bool isClick = false;
    public bool isPressSound = true;

    public Color normalColor = new Color(0.5f, 0.5f, 0.5f, 0.5f);
    public Color activedColor = new Color(0.3f, 0.3f, 0.3f, 0.5f);

    // When set, each is called with the button's id as the button enters that state.
    public StateMethod normalMethod;
    public StateMethod activedMethod;
    public StateMethod disableMethod;

    private static int idCount = 0;
    private int buttonId = 0;
    // The finger that pressed the button, -1 when none.
    private int pressFingerId = -1;

    public int id
    {
        get
        {
            if (buttonId == 0)
            {
                buttonId = ++idCount;
            }
            return buttonId;
        }
    }

    void Update()
    {
        if (state == ButtonState.Disable)
        {
            pressFingerId = -1;
            return;
        }

        for (int i = 0; i < Input.touchCount; i++)
        {
            Touch touch = Input.GetTouch(i);
            if (touch.phase == TouchPhase.Began && guiTexture.HitTest(touch.position))
            {
                pressFingerId = touch.fingerId;
                setState(ButtonState.Actived);
                if (isPressSound)
                {
                    AudioController.playSound(AudioName.Button);
                }
            }
            else if (touch.fingerId == pressFingerId && (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled))
            {
                pressFingerId = -1;
                setState(ButtonState.Normal);
                if (touch.phase == TouchPhase.Ended && guiTexture.HitTest(touch.position))
                {
                    isClick = true;
                }
            }
        }
    }

    public void setState(ButtonState newState)
    {
        state = newState;
        switch (newState)
        {
            case ButtonState.Normal:
                guiTexture.color = normalColor;
                if (normalMethod != null)
                    normalMethod(id);
                break;
            case ButtonState.Actived:
                guiTexture.color = activedColor;
                if (activedMethod != null)
                    activedMethod(id);
                break;
            case ButtonState.Disable:
                // A disabled button is dimmed like a pressed one.
                guiTexture.color = activedColor;
                if (disableMethod != null)
                    disableMethod(id);
                break;
        }
    }

    public void changeMainTexture(Texture tex)
    {
        guiTexture.texture = tex;
    }
}
