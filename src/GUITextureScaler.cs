/*
 * Once on wake, scales the GUITexture's pixel inset position and size by GlobalDefine.screenScale
 * on each axis. For example, a 100-wide inset with an x scale of 1.5 becomes 150 wide.
 */
using UnityEngine;

public class GUITextureScaler : MonoBehaviour
{
    private void Awake()
    {
        // Objects without a GUITexture are left as they are.
        if (base.guiTexture)
        {
            float x = base.guiTexture.pixelInset.x * GlobalDefine.screenScale.x;
            float y = base.guiTexture.pixelInset.y * GlobalDefine.screenScale.y;
            float width = base.guiTexture.pixelInset.width * GlobalDefine.screenScale.x;
            float height = base.guiTexture.pixelInset.height * GlobalDefine.screenScale.y;
            base.guiTexture.pixelInset = new Rect(x, y, width, height);
        }
    }
}
