using UnityEngine;

public class MuzzleFlash : MonoBehaviour {

    Vector3 originScale;

	// Use this for initialization
	void Start () {
        originScale = transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
        if (GameState.state != GameState.State.Pause)
        {
            // Rescales and spins randomly every frame to flicker, but holds still while paused.
            transform.localScale = originScale * Random.Range(0.5f, 1.5f);
            // Only the Z angle is randomised, within 0 to 89 degrees since the int overload
            // excludes the maximum.
            transform.localEulerAngles = new Vector3(transform.localEulerAngles.x, transform.localEulerAngles.y, Random.Range(0, 90));
        }
	}
}
