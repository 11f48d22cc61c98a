/*
 * Picks one of four fonts for the attached GUIText from the screen width when it wakes, and can
 * tint the text through a copied material. ExecuteInEditMode makes this also run in the editor.
 */
using UnityEngine;

[ExecuteInEditMode, RequireComponent(typeof(GUIText))]
public class FontSelect : MonoBehaviour
{
    public const int MAX_FONTS_COUNT = 4;

    public const int FONT_MINI = 0;

    public const int FONT_SMALL = 1;

    public const int FONT_MIDDLE = 2;

    public const int FONT_LARGE = 3;

    private int textSize;

    public Font[] fonts = new Font[MAX_FONTS_COUNT];

    public Color fontColor = Color.white;

    public bool isSetColer;

    public void Awake()
    {
        // Widths below 300, 400 and 500 pick indexes 0, 1 and 2. A 480-wide screen gets
        // FONT_MIDDLE and an 800-wide one gets FONT_LARGE.
        if (Screen.width < 300)
        {
            this.textSize = FONT_MINI;
        }
        else if (Screen.width < 400)
        {
            this.textSize = FONT_SMALL;
        }
        else if (Screen.width < 500)
        {
            this.textSize = FONT_MIDDLE;
        }
        else
        {
            this.textSize = FONT_LARGE;
        }
        base.guiText.font = this.fonts[this.textSize];
        // Tinting happens only when isSetColer is set and fontColor is not plain white.
        if (this.fontColor != Color.white && this.isSetColer)
        {
            // Tinting a new Material built from the font's material leaves the font's own material
            // untouched.
            Material material = new Material(base.guiText.font.material);
            material.color = this.fontColor;
            base.guiText.material = material;
        }
    }

    public void setActive(bool newActivity)
    {
        base.gameObject.active = newActivity;
    }
}
