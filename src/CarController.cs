/*
 * Owns the player car. At Awake it instantiates the template chosen by GameData.currentCar under
 * itself and publishes itself as the static instance that Car.init reads. Each Update turns the
 * game state into car calls: speed ramps in Prepare, Tutorial and Recover. During play, touch
 * input chooses speed up or slow down, device tilt steers, the hide prop switches visibility, and
 * a requested gear shift advances. The on…Enter hooks reset per-phase flags.
 */
using UnityEngine;

public class CarController : MonoBehaviour
{
	
		public GameController gameCtrl;
		public GameObject audioEngineObject;
		public Car[] carList;
		public Car currentCar;
		public int carIndex;
		public GameObject[] carTemplateList;
		/// <summary>
		/// Shared forward speed; Car's routines ramp it up and down and crash sets it to zero.
		/// </summary>
		public static float carSpeed;
		private bool isSpeedUp;
		private bool isBrake;
		private bool isTimeToShift;
		private bool hasHide;
		private bool isTutorialRecoverOver = false;
		private bool hasPlayCarEngine = false;

		public static CarController instance;

		private void Awake ()
		{
				instance = this;

				carIndex = GameData.currentCar;

				GameObject carObj = Instantiate (carTemplateList [carIndex]) as GameObject;
				carObj.transform.parent = transform;
				currentCar = carObj.GetComponent<Car> ();
		}

		private void Update ()
		{
				if (GameState.state == GameState.State.Pause)
						return;

				// Once recoverSpeed reports base speed reached, the flag stays true and tutorial
				// input is enabled.
				if (GameState.state == GameState.State.Tutorial && !isTutorialRecoverOver) {
						isTutorialRecoverOver = currentCar.recoverSpeed (2f);
				}

				if (GameState.state == GameState.State.Prepare) {
						// The engine sound plays once per prepare phase; onPrepareEnter clears the
						// flag.
						if (!hasPlayCarEngine) {
								AudioController.playSound (AudioName.Car_SpeedNormal);
								hasPlayCarEngine = true;
						}
						currentCar.recoverSpeed (2f);
				}
		
				// && binds tighter than ||, so this means Play, or Tutorial once the speed ramp
				// has finished.
				if (GameState.state == GameState.State.Play
						|| GameState.state == GameState.State.Tutorial && isTutorialRecoverOver) {
						if (gameCtrl.gameProp.isPropUsing (GameProp.Type.Hide)) {
								// hasHide turns the prop's state into edges, so hide and appear
								// each run once per change.
								if (!hasHide) {
										hasHide = true;
										currentCar.hide ();
								}

						} else {
								if (hasHide) {
										currentCar.appear ();
										hasHide = false;
								}
						}

						// Any touch accelerates; lifting every finger slows down.
						if (Input.touchCount > 0) {
								isSpeedUp = true;
						} else {
								isSpeedUp = false;
						}
						currentCar.steering (Input.acceleration);
						if (isTimeToShift) {
								// Car.shiftUp returns true when the shift completes, which clears
								// the flag. The UI gets true on that frame and false while speeds
								// are still ramping.
								isTimeToShift = !currentCar.shiftUp ();
								gameCtrl.uiCtrl.uiPlaying.onShiftUp (!isTimeToShift);
						}
						if (isSpeedUp) {
								currentCar.speedUp ();
						} else {
								currentCar.slowDown (isBrake);
						}
				}
		
				if (GameState.state == GameState.State.Crash) {
						currentCar.crash ();
				}
		
				if (GameState.state == GameState.State.Recover) {
						// Once base speed is regained, play resumes, or Tutorial resumes during
						// the first game.
						if (currentCar.recoverSpeed (0.5f)) {
								if (!GameData.isFirstStartGame) {
										gameCtrl.setState (GameState.State.Play);
								} else {
										gameCtrl.setState (GameState.State.Tutorial);
								}
						}
				}
		}
	
		public void selectCar (int index)
		{
				// Ignores an index that is not below carList.Length, and ignores reselecting the
				// current car.
				if (index + 1 > carList.Length || carIndex == index)
						return;
	
				carIndex = index;
				currentCar = carList [carIndex];
				hideOther (carIndex);
		}
	
		public void shiftUp ()
		{
				gameCtrl.uiCtrl.shiftUp ();
				isTimeToShift = true;
		}
	
		private void hideOther (int index)
		{
				for (int i=0; i<carList.Length; i++) {
						carList [i].gameObject.SetActiveRecursively (i == index);
				}
		}
	
		public void reset ()
		{
				currentCar.reset ();
				hasHide = false;
		}
	
		public void init ()
		{
		}
	
		public void play ()
		{
				reset ();
		}
	
		public void pause ()
		{
		}
	
		public void resume ()
		{
		}
	
		public void retry ()
		{
				reset ();
		}
	
		public void backToMenu ()
		{
	
		}
	
		public void gameOver ()
		{
	
		}
	
		public void onUIEnter ()
		{
		}
	
		public void onPrepareEnter ()
		{
				hasPlayCarEngine = false;
				// Novice control steers at 0.8 of the base sensitivity; otherwise it steers at
				// 1.2.
				if (GameData.isControlNovice) {
						Car.sensitivityFactor = 0.8f;
				} else {
						Car.sensitivityFactor = 1.2f;
				}
		}
	
		public void onPlayEnter ()
		{
				isSpeedUp = false;
				isBrake = false;
				isTimeToShift = false;
		}
	
		public void onCrashEnter ()
		{
				hasHide = false;
				gameCtrl.gameProp.reset();
		}
	
		public void onRecoverEnter ()
		{
				gameCtrl.gameProp.reset();
				hasHide = false;
				// The car stays transparent and ignores AI collisions until its onGodTimeExit
				// runs.
				currentCar.godTime ();
				AudioController.playSound (AudioName.Car_SpeedNormal);
		}
	
		public void onOverEnter ()
		{
	
		}
	
		public void onPauseEnter ()
		{
	
		}
	
		public void onUIExit ()
		{
		}
	
		public void onPrepareExit ()
		{
		}
	
		public void onPlayExit ()
		{
		}
	
		public void onCrashExit ()
		{
		}
	
		public void onRecoverExit ()
		{
		}
		
		public void onOverExit()
		{
		}
		
		public void onPauseExit()
		{
		}
}
