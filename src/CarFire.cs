using UnityEngine;

public class CarFire : MonoBehaviour
{
		public Texture [] textures;
		public int textureIndex;
		public float changeTime = 0.05f;
		private float timeRunFlag = 0f;

		void Start ()
		{
				timeRunFlag = changeTime;
		}

		void Update ()
		{
				// The frame advances once the timer goes below zero, roughly every changeTime plus
				// one frame.
				if (timeRunFlag < 0) {
						changeTexture ();
						timeRunFlag = changeTime;
				} else {
						timeRunFlag -= Time.deltaTime;
				}
		}

		private void changeTexture ()
		{
				// Returns on an empty array, so the modulo never divides by zero.
				if (textureIndex + 1 > textures.Length)
						return;
				textureIndex = ( textureIndex + 1 ) % textures.Length;
				renderer.material.mainTexture = textures [textureIndex];
		}
}
