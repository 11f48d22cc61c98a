using UnityEngine;

[AddComponentMenu("Miscellaneous/Texture Animation")]
public class TextureAnimation : MonoBehaviour
{
    public float offsetSpeed_Y;

    public float offsetSpeed_X;

    private void Update()
    {
        float num = base.renderer.material.mainTextureOffset.y;
        float num2 = base.renderer.material.mainTextureOffset.x;
        num += Time.deltaTime * this.offsetSpeed_Y;
        num2 += Time.deltaTime * this.offsetSpeed_X;
        // Only values above 1 wrap. A negative speed keeps lowering the offset. Reading
        // renderer.material gives this renderer its own material copy.
        if (num > 1f)
        {
            num -= 1f;
        }
        if (num2 > 1f)
        {
            num2 -= 1f;
        }
        base.renderer.material.mainTextureOffset = new Vector2(num2, num);
    }
}
