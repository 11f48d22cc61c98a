/*
 * Scrolls the renderer's main texture offset each frame by the X and Y speeds times frame time, so
 * the texture appears to flow.
 */
using UnityEngine;

[AddComponentMenu("Miscellaneous/Texture Animation")]
public class TextureAnimation : MonoBehaviour
{
    public float offsetSpeed_Y;

    public float offsetSpeed_X;

    private void Update()
    {
        float offsetY = base.renderer.material.mainTextureOffset.y;
        float offsetX = base.renderer.material.mainTextureOffset.x;
        offsetY += Time.deltaTime * this.offsetSpeed_Y;
        offsetX += Time.deltaTime * this.offsetSpeed_X;
        // Once past 1 an offset drops by 1, so 1.03 becomes 0.03, keeping the value near the 0 to
        // 1 range.
        if (offsetY > 1f)
        {
            offsetY -= 1f;
        }
        if (offsetX > 1f)
        {
            offsetX -= 1f;
        }
        base.renderer.material.mainTextureOffset = new Vector2(offsetX, offsetY);
    }
}
