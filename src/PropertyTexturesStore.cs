using UnityEngine;

/// <summary>
/// A car's stat bar in the store: setProperty(n) lights the first n pips.
/// Scene: pips (the bar's GUITextures, left to right), litTexture and unlitTexture.
/// </summary>
public class PropertyTexturesStore : MonoBehaviour
{
    public GUITexture[] pips;
    public Texture litTexture;
    public Texture unlitTexture;

    public void setProperty(int count)
    {
        for (int i = 0; i < pips.Length; i++)
        {
            pips[i].texture = i < count ? litTexture : unlitTexture;
        }
    }
}
