/*
 * Draws a speedometer needle texture with immediate-mode GUI, rotated around a pivot by an angle
 * linearly mapped from UIPlaying.showSpeedf. Positions are scaled to the screen once at start.
 */
using UnityEngine;

public class SpeedPointerRotate : MonoBehaviour {

	private const float maxSpeed = 300f;
	private const float minAngle = -160f;
	private const float maxAngle = 68.6f;

	public Vector2 drawPos = new Vector2(48f, 212f);
	public Vector2 rotatePos = new Vector2(52.5f, 240f);
	public Texture texture;
	public float rotAngle;

	public Vector2 fixedDrawPos;
	private Vector2 fixedRotatePos;
	private Vector2 fixedTextureSize;

	/// <summary>
	/// Scaled values are computed once, so later edits to drawPos or rotatePos have no effect.
	/// </summary>
	void Start(){
		fixedDrawPos = new Vector2(drawPos.x * GlobalDefine.screenScale.x, drawPos.y * GlobalDefine.screenScale.y);
		fixedRotatePos = new Vector2(rotatePos.x * GlobalDefine.screenScale.x, rotatePos.y * GlobalDefine.screenScale.y);
		fixedTextureSize = new Vector2(texture.width * GlobalDefine.screenScale.x, texture.height * GlobalDefine.screenScale.y);
	}
	void Update () {
	}

	void OnGUI () {
		if (GameState.state != GameState.State.Pause && GameState.state != GameState.State.Over) {
			// The rotation changes the GUI matrix, so it must come before DrawTexture to tilt the
			// needle.
			GUIUtility.RotateAroundPivot(rotAngle = getAngle (), fixedRotatePos);
			GUI.DrawTexture (new Rect(fixedDrawPos.x, fixedDrawPos.y, fixedTextureSize.x, fixedTextureSize.y), texture);
		}
	}

	private float getAngle () {
		// Speed 0 gives -160, 300 gives 68.6, 150 gives -45.7; speeds are not clamped.
		return minAngle + UIPlaying.showSpeedf / maxSpeed * (maxAngle - minAngle);
	}
}
