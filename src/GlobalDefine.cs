using UnityEngine;

public class GlobalDefine
{
    /// <summary>
    /// Screen size over the 800x480 design size the GUI rects are laid out for.
    /// </summary>
    public static Vector2 screenScale = Vector2.one;

    public static void init()
    {
        screenScale = new Vector2(Screen.width / 800f, Screen.height / 480f);
    }
}
