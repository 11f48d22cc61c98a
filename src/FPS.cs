/*
 * Shows a frame-rate readout in the attached GUIText, averaged over each updateInterval and
 * coloured by threshold; it disables itself when there is no GUIText.
 */
using UnityEngine; 
 public class FPS : MonoBehaviour
{
		public float updateInterval = .5f;
		
	
		private float accum = 0; 
		private int frames = 0;
		private float timeleft;
		
		void  Start ()
		{
				if (!guiText) {
						Debug.Log ("UtilityFramesPerSecond needs a GUIText component!");
						enabled = false;
						return ;
				}
		
				timeleft = updateInterval;
		}
		
		void  Update ()
		{
				timeleft -= MySmoothDeltaTime.deltaTime;
				// Each frame adds its own rate scaled by timeScale, and the average is accum /
				// frames. Example: 30 frames of 1/60 s at timeScale 1 give accum 1800, or 60 FPS,
				// after 0.5 s.
				accum += Time.timeScale / MySmoothDeltaTime.deltaTime;
				++frames;
		
				// Interval ended - update GUI text and start new interval
				if (timeleft <= 0.0) {
						// display two fractional digits (f2 format)
						float fps = accum / frames;
						string format = System.String.Format ("{0:F2} FPS", fps);
						guiText.text = format;
			
						// Below 20 shows red, below 30 yellow, and anything higher green.
						if (fps < 20)
								guiText.material.color = Color.red;
						else {
								if (fps < 30)
										guiText.material.color = Color.yellow;
								else
										guiText.material.color = Color.green;
						}
						timeleft = updateInterval;
						accum = 0.0F;
						frames = 0;
				}
		}
}
