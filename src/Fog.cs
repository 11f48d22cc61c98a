/*
 * Runs a screen fog overlay. show fades the GUITexture alpha up to 128/255 over 2 seconds and
 * holds it for 15 seconds; hide then fades it out over 2 seconds and deactivates the object.
 * fogState decides what Update does each frame. Entering the hidden state through setState
 * destroys any hint object. While GameData.isFirstShowFog is set, show also creates a right- or
 * left-hand hint that pulses during the hold.
 */
using UnityEngine;

public class Fog : MonoBehaviour
{

		private const float maxAlpha = 128;
		private const float maxAlphaNormalize = maxAlpha / 255f;
		private const float appearTime = 2;
		private const float hideTime = 2;
		private float timeToLive = 15;

		private const int State_Showing = 0;
		private const int State_Showed = 1;
		private const int State_Hiding = 2;
		private const int State_Hided = 3;
		private int fogState = State_Hided;

		private float timeLeftToLive;

		public GameObject driveFogHintTemplate;
		public GameObject driveFogHintTemplate_LeftHand;
		private GameObject driveFogHint;

		void Start ()
		{
				guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, 0);
		}

		void Update ()
		{
				// In UI state, both fading and the hold countdown pause.
				if (GameState.state == GameState.State.UI)
						return;

				if (fogState == State_Showing) {
						if (alphaUp ()) {
								setState (State_Showed);
						}
				} else if (fogState == State_Hiding) {
						if (alphaDown ()) {
								setState (State_Hided);
								gameObject.SetActiveRecursively (false);
						}
				} else if (fogState == State_Showed) {
						// Loops the hint's light clip whenever neither its show clip nor its light
						// clip is playing.
						if (driveFogHint != null && !driveFogHint.animation.IsPlaying ("UseDriveFogHint_Show")
								&& !driveFogHint.animation.IsPlaying ("UseDriveFogHint_Light"))
						{
								driveFogHint.animation.Play ("UseDriveFogHint_Light");
						}
						if (timeLeftToLive < 0) {
								// Timing out passes false, so the first-show flag stays set and
								// the hint appears again next time.
								hide (false);
						} else {
								timeLeftToLive -= Time.deltaTime;
						}
				}
		}

		public void showHint (bool show)
		{
				if(driveFogHint != null)
				{
						if(show)
						{
								driveFogHint.SetActiveRecursively(true);
						}
						else
						{
								driveFogHint.SetActiveRecursively(false);
						}
				}
		}

		public void show ()
		{
				gameObject.SetActiveRecursively (true);
				// Fading starts from the current alpha, so showing during a fade-out picks up from
				// there.
				timeLeftToLive = timeToLive;
				setState (State_Showing);

				if (GameData.isFirstShowFog) {
						if (GameData.isRightHand) {
								driveFogHint = Instantiate (driveFogHintTemplate) as GameObject;
						} else {
								driveFogHint = Instantiate (driveFogHintTemplate_LeftHand) as GameObject;
						}

						driveFogHint.animation.Play ("UseDriveFogHint_Show");
				}
		}

		public void forceHide ()
		{
				gameObject.SetActiveRecursively (false);
				guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, 0f);
				setState (State_Hided);
				if (driveFogHint != null) {
						Destroy (driveFogHint);
				}
		}

		public void hide (bool isUseItem)
		{
				setState (State_Hiding);
				if (GameData.isFirstShowFog) {
						
						if (driveFogHint != null) {
								driveFogHint.animation.Play ("UseDriveFogHint_Hide");
								if (isUseItem) {
										// Only using the item clears the first-show flag.
										GameData.setFirsShowFogToFalse ();
								}
						}
				}
		}

		private bool alphaUp ()
		{
				float a = guiTexture.color.a;
		
				// Alpha rises by maxAlphaNormalize / appearTime, about 0.25 per second, so going
				// from 0 to 0.502 takes 2 seconds; returns true on the clamped final step.
				a += Time.deltaTime * maxAlphaNormalize / appearTime;
				if (a > maxAlphaNormalize) {
						a = maxAlphaNormalize;
						guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, a);
						return true;
				} else {
						guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, a);
						return false;
				}
		}

		private bool alphaDown ()
		{
				float a = guiTexture.color.a;
		
				a -= Time.deltaTime * maxAlphaNormalize / hideTime;
				if (a < 0) {
						a = 0;
						guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, a);
						return true;
				} else {
						guiTexture.color = new Color (guiTexture.color.r, guiTexture.color.g, guiTexture.color.b, a);
						return false;
				}
		}

		private void setState (int state)
		{
				fogState = state;
				// Tying the hint's lifetime to the hidden state removes it after every fade-out or
				// forced hide.
				if(driveFogHint != null && state == State_Hided)
				{
						Destroy(driveFogHint);
				}
		}
	
}
