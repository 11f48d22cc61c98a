/*
 * Plays a looping texture flipbook by swapping the material's main texture every changeTime
 * seconds.
 */
using UnityEngine;

public class CarFire : MonoBehaviour
{
		public Texture [] textures;
		public int textureIndex;
		public float changeTime = 0.05f;
		private float timeToNextFrame = 0f;

		void Start ()
		{
				timeToNextFrame = changeTime;
		}

		void Update ()
		{
				// The frame changes only once the countdown drops below zero, so each interval
				// runs slightly longer than changeTime.
				if (timeToNextFrame < 0) {
						changeTexture ();
						timeToNextFrame = changeTime;
				} else {
						timeToNextFrame -= Time.deltaTime;
				}
		}

		private void changeTexture ()
		{
				// Returns when textureIndex is past the array's end, which also covers an empty
				// array before the modulo.
				if (textureIndex + 1 > textures.Length)
						return;
				textureIndex = ( textureIndex + 1 ) % textures.Length;
				renderer.material.mainTexture = textures [textureIndex];
		}
}
