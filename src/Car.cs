/*
 * Drives the player car: it keeps the gear speed bands, moves the static CarController.carSpeed up
 * or down, steers from device tilt, and handles crash, recovery, hide and god-time effects. Each
 * frame CarController asks for a state through speedUp, slowDown, extremeSpeedUp or
 * extremeSlowDown. setCarState keeps the highest-priority request made within that frame.
 * LateUpdate commits the request and runs its entry effects, and from the next frame Update runs
 * the matching speed routine. A crash starts a 2.5 second coroutine that recovers the car or ends
 * the game, depending on blood. Start runs init before reset, and reset also calls init itself.
 */
using UnityEngine;
using System.Collections;

public class Car : MonoBehaviour
{

		public CarController carController;
		public Blow blow;
		public GameObject protect;
		/// <summary>
		/// Each Pair holds a gear's base speed in first and its top speed in second. reset starts
		/// at index 0, and shiftUp moves through the table one entry at a time.
		/// </summary>
		public Pair[] gearSpeedPairs = new Pair[] {
				new Pair (45, 70),
				new Pair (50, 75),
				new Pair (55, 80),
				new Pair (60, 85),
				new Pair (65, 90),
				new Pair (70, 95)};
		public float currentBaseSpeed;
		public float currentTopSpeed;
		public int gearIndex;
		/// <summary>
		/// Counts the extra speed steps taken after the last gear, up to shiftUpExCount; each step
		/// adds shiftUpExValue to both base and top speed.
		/// </summary>
		public int shiftUpExIndex;
		private int originBlood;
		private float originSensitivity;
		public const int shiftUpExCount = 9;
		public const int shiftUpExValue = 2;
		public const int shiftUpExValue_Base = 3;
		/// <summary>
		/// Target speeds on accelerate and decelerate roads. reset and every completed shift set
		/// them to top speed plus 10 and to base speed.
		/// </summary>
		private float extremeHighSpeed = 75;
		private float extremeLowSpeed = 45;
		public float acceleration = 0.5f;
		public float deceleration = 0.5f;
		public float sensitivity = 20;
		public const float accelerationOnAccelerationRoad = 2.5f;
		public const float accelerationOnDecelerationRoad = 2.5f;
		/// <summary>
		/// Lives left. Each crash outside the first game costs one, and waitFuncWaitCrash ends the
		/// game once the count reaches zero.
		/// </summary>
		public int blood = 2;
		public float carRushOffset = 0;
		public float carRecoverOffset = 0;
		/// <summary>
		/// Cleared by the first collision, so contacts while the car tumbles are ignored until
		/// recover or reset sets it again.
		/// </summary>
		private bool isAlive = true;
		private Shader transparentShader;
		private Shader originShader;
		/// <summary>
		/// In each state Pair, first identifies the state and second is its priority when several
		/// states are requested in one frame; Brake ranks highest.
		/// </summary>
		private Pair State_Null = new Pair (-1, 0);
		private Pair State_SpeedUp = new Pair (0, 1);
		private Pair State_SlowDown = new Pair (1, 1);
		private Pair State_ExtremeSpeedUp = new Pair (4, 2);
		private Pair State_ExtremeSlowDown = new Pair (5, 2);
		private Pair State_Brake = new Pair (6, 3);
		/// <summary>
		/// carState is the committed state, carPreState is the one before it, and carStateCache is
		/// the request waiting for LateUpdate.
		/// </summary>
		private Pair carState = new Pair (-1, 0);
		private Pair carPreState = new Pair (-1, 0);
		private Pair carStateCache = new Pair (-1, 0);
		private float timeStamp = 0;
		/// <summary>
		/// Tilt samples are stored as integers in 1/64 steps in a four-slot ring. preAllOfGravities
		/// is the running sum of the slots and must stay equal to it, so reset and recover always
		/// zero both together.
		/// </summary>
		private const int sectionOfGravity = 64;
		private const int gravityQueueCount = 4;
		private int[] gravityQueue = new int[gravityQueueCount];
		/// <summary>
		/// Set to false when an accelerate road begins, so speedUpImp lowers speed gradually from
		/// above the top instead of snapping it down. Set back to true once speed falls below the
		/// top.
		/// </summary>
		private bool isExtremeSpeedUpToSlowOver = false;
		private int gravityQueueIndex = 0;
		private int preAllOfGravities = 0;
		private const int minCarSpeed = 45;
		private const int maxCarSpeed = 145;
		private float timeFlagSound = 0;
		private bool isInTopSpeed = false;
		public AnimationCurve soundCurve;
		private bool isInit = false;
		private bool hasEnter_InTopSpeed = false;
		public static float sensitivityFactor = 1;
		public float z_offset = -3f;
		public bool isCarRush = true;

		private void init ()
		{
				// The guard lets reset call this before Start without repeating the setup.
				if (isInit)
						return;
	
				carController = CarController.instance;
				originSensitivity = sensitivity;
				originBlood = blood;
				// The recover, hide, appear and god-time clips go on higher layers so they play
				// over the car's other animations.
				animation ["carRecover"].layer = 2;
				animation ["carHide"].layer = 3;
				animation ["carAppear"].layer = 3;
				animation ["carGodTime"].layer = 3;
				originShader = renderer.material.shader;
				// If the transparent shader cannot be found, the material's own shader is used, so
				// later shader swaps never assign null.
				transparentShader = Shader.Find ("Transparent/Diffuse");
				if (transparentShader == null)
						transparentShader = originShader;

				isInit = true;
		}
	
		void Start ()
		{
				init ();
				reset ();
		}

		public void ignoreCoillision (bool enable)
		{
				Physics.IgnoreLayerCollision (LayerMask.NameToLayer ("AI"), 
				                              LayerMask.NameToLayer ("Car"), enable);
		}

		public void godTime ()
		{
				ignoreCoillision (true);
				renderer.material.shader = transparentShader;
				animation.Play ("carGodTime");
		}

		public void onGodTimeExit ()
		{
				ignoreCoillision (false);
				renderer.material.shader = originShader;
		}

		public void hide ()
		{
				ignoreCoillision (true);
				renderer.material.shader = transparentShader;
				animation.Play ("carHide");
				EventManager.onHideEnter ();
		}

		public void appear ()
		{
				animation.Play ("carAppear");
		}

		public void onAppearEnd ()
		{
				ignoreCoillision (false);
				renderer.material.shader = originShader;
				EventManager.onHideExit ();
		}

		void Update ()
		{
				if (GameState.state == GameState.State.UI || GameState.state == GameState.State.Pause)
						return;

				// Recomputed every frame so a change to the static sensitivityFactor takes effect
				// at once.
				sensitivity = originSensitivity * sensitivityFactor;
				if (GameState.state == GameState.State.Play
						|| GameState.state == GameState.State.Recover
						|| GameState.state == GameState.State.Tutorial) {
						// z is rebuilt from the offsets every frame, while x and y keep whatever
						// steering and physics left.
						transform.position = new Vector3 (transform.position.x, 
				                                  transform.position.y, 
				                                  carRushOffset + carRecoverOffset + z_offset);
				}
		
				if (GameState.state == GameState.State.Play
						|| GameState.state == GameState.State.Tutorial) {
						// Runs the per-frame routine for the state LateUpdate committed on an
						// earlier frame. Brake and Null have no routine, so speed stays where
						// their entry left it.
						if (carState.first == State_SpeedUp.first) {
								speedUpImp ();
						} else if (carState.first == State_SlowDown.first) {
								slowDownImp ();
						} else if (carState.first == State_ExtremeSpeedUp.first) {
								extremeSpeedUpImp ();
						} else if (carState.first == State_ExtremeSlowDown.first) {
								extremeSlowDownImp ();
						}
				}
		}

		void LateUpdate ()
		{
				if (GameState.state == GameState.State.Pause || GameState.state == GameState.State.UI)
						return;
	
				// Commits the pending request only when its identifier differs, so entry effects
				// fire once per change and not every frame.
				if (carStateCache.first != carState.first) {
						carPreState = carState;
						carState = carStateCache;
						onCarStateEnter (carState);
				}
		}
	
		private void onCarStateEnter (Pair state)
		{
				if (state.first == State_SpeedUp.first) {
						// The rush clip is skipped when coming straight from an accelerate road,
						// because that state already played it.
						if (carPreState.first != State_ExtremeSpeedUp.first && isCarRush)
								animation.Play ("carRush");
						timeFlagSound = 0;
						AudioController.playSound (AudioName.Car_SpeedUp);
				} else if (state.first == State_SlowDown.first) {
						AudioController.playSound (AudioName.Car_SpeedNormal);
				} else if (state.first == State_ExtremeSpeedUp.first) {
						if (isCarRush)
								animation.Play ("carRush");
						EventManager.onEnterAccelerateRoad ();
						AudioController.playSound (AudioName.OnAccelerateRoad);
						AudioController.stopSound (AudioName.Car_Engine);
						isExtremeSpeedUpToSlowOver = false;
						GameController.instance.uiCtrl.uiPlaying.onAccelerateRoadEnter ();
				} else if (state.first == State_ExtremeSlowDown.first) {
						EventManager.onEnterDecelerateRoad ();
						AudioController.playSound (AudioName.OnDecelerateRoad);
						AudioController.stopSound (AudioName.Car_Engine);
				} else if (state.first == State_Brake.first) {
						// Braking drops speed straight to the gear's base speed instead of ramping
						// it down.
						CarController.carSpeed = currentBaseSpeed;
				} 

				//handle pre car state
				if (carPreState.first == State_ExtremeSpeedUp.first) {
						AudioController.stopSound (AudioName.OnAccelerateRoad);
						GameController.instance.uiCtrl.uiPlaying.onAccelerateRoadExit ();
				} else if (carPreState.first == State_ExtremeSlowDown.first) {
						AudioController.stopSound (AudioName.OnDecelerateRoad);
				}
		}

		public void setCarState (Pair state)
		{
				// Requests within the same frame keep the highest priority, and ties go to the
				// earlier request. The first request of a new frame replaces the cache outright.
				// Example: slowDown(true) and then speedUp in one frame leaves Brake (priority 3)
				// cached, not SpeedUp (priority 1).
				if (Mathf.Abs (timeStamp - Time.time) < 0.0001f) {
						if (carStateCache.second < state.second) {
								carStateCache = state;	
						}
				} else {
						carStateCache = state;	
						timeStamp = Time.time;
				}
		}
	
		public void steering (float s)
		{
				transform.position = new Vector3 (transform.position.x + (MySmoothDeltaTime.deltaTime * sensitivity * s), transform.position.y, transform.position.z);
		}

		public void steering (Vector3 g)
		{
				// A vertical tilt beyond 0.3 in either direction only plays the brake sound; it
				// does not change the speed state.
				if (Mathf.Abs (g.y) > 0.3f) {
						AudioController.playSound (AudioName.Car_Brake);
				}
				// Smooths tilt over the last four samples by adding the new sample to the running
				// sum and subtracting the one it overwrites. Example: tilt 0.5 from rest gives
				// sample 32, sum 32, an average of 8 after integer division, value 0.125 and a yaw
				// of -2.5 degrees. After four such frames the average is 32, the value 0.5 and the
				// yaw -10 degrees.
				int gravitySample = (int)(g.y * sectionOfGravity);
				int allOfGravities = preAllOfGravities + gravitySample - gravityQueue [gravityQueueIndex];
				gravityQueue [gravityQueueIndex] = gravitySample;
				gravityQueueIndex = (gravityQueueIndex + 1) % gravityQueueCount;
				preAllOfGravities = allOfGravities;
				int averageGravity = allOfGravities / gravityQueueCount;
				float averageGravityValue = averageGravity / (float)sectionOfGravity;
				transform.rotation = Quaternion.Euler (new Vector3 (0f, -averageGravityValue * 20f, 0f));
				transform.position = new Vector3 (transform.position.x + (MySmoothDeltaTime.deltaTime * -averageGravityValue * sensitivity), transform.position.y, transform.position.z);
		}

		public void speedUp ()
		{
				// Only records the request; speed changes in speedUpImp after LateUpdate commits
				// the state.
				setCarState (State_SpeedUp);
				if (GameState.state != GameState.State.Tutorial) {
						EventManager.onSpeedUpUpdate (MySmoothDeltaTime.deltaTime);
				}
		}

		public void slowDown (bool isBrake)
		{
				if (isBrake) {
						setCarState (State_Brake);
				} else {
						setCarState (State_SlowDown);
				}
				if (GameState.state != GameState.State.Tutorial) {
						EventManager.onSlowDownUpdate ();
				}
		}
	
		public void extremeSpeedUp ()
		{
				setCarState (State_ExtremeSpeedUp);
		}
	
		public void extremeSlowDown ()
		{
				setCarState (State_ExtremeSlowDown);
		}

		private void speedUpImp ()
		{
				// Accelerates at (top - base) × acceleration per second. In gear 0 that is (70 -
				// 45) × 0.5 = 12.5, so going from base to top takes 2 seconds.
				if (CarController.carSpeed < currentTopSpeed) {
						CarController.carSpeed += MySmoothDeltaTime.deltaTime * (currentTopSpeed - currentBaseSpeed) * acceleration;
						isExtremeSpeedUpToSlowOver = true;
						isInTopSpeed = false;
				} else {
						// At or above the top speed. After an accelerate road, speed can sit at
						// top + 10, so it is lowered at the same rate until it drops below top;
						// otherwise it is held at top.
						if (!isExtremeSpeedUpToSlowOver) {
								CarController.carSpeed -= MySmoothDeltaTime.deltaTime * (currentTopSpeed - currentBaseSpeed) * acceleration;
						} else {
								CarController.carSpeed = currentTopSpeed;
						}
						isInTopSpeed = true;
				}
				blow.show ();
		}

		private void slowDownImp ()
		{
				if (CarController.carSpeed > currentBaseSpeed) {
						// Slows at (top - base) × deceleration per second and settles on base
						// speed.
						CarController.carSpeed -= MySmoothDeltaTime.deltaTime * (currentTopSpeed - currentBaseSpeed) * deceleration;
				} else {
						CarController.carSpeed = currentBaseSpeed;
				}
				blow.hide ();
		}

		private void extremeSpeedUpImp ()
		{
				if (CarController.carSpeed < extremeHighSpeed) {
						// In gear 0 this ramps at (80 - 45) × 2.5 = 87.5 per second toward
						// extremeHighSpeed, then holds it there.
						CarController.carSpeed += MySmoothDeltaTime.deltaTime * (extremeHighSpeed - currentBaseSpeed) * accelerationOnAccelerationRoad;
				} else {
						CarController.carSpeed = extremeHighSpeed;
				}
				blow.show ();
		}
	
		private void extremeSlowDownImp ()
		{
				if (CarController.carSpeed > extremeLowSpeed) {
						// In gear 0 this slows at (70 - 45) × 2.5 = 62.5 per second down to
						// extremeLowSpeed, which equals base speed.
						CarController.carSpeed -= MySmoothDeltaTime.deltaTime * (currentTopSpeed - extremeLowSpeed) * accelerationOnDecelerationRoad; 
				} else {
						CarController.carSpeed = extremeLowSpeed;
				}
				blow.hide ();
		}
	
		public bool recoverSpeed (float needTime)
		{
				// Polled every frame until it returns true. Speed rises by base/needTime per
				// second: with base 45 and needTime 2 it gains 22.5 per second, so it reaches base
				// from 0 in about 2 seconds.
				if (CarController.carSpeed < currentBaseSpeed) {
						CarController.carSpeed += MySmoothDeltaTime.deltaTime * currentBaseSpeed / needTime;	
						return false;
				} else {
						CarController.carSpeed = currentBaseSpeed;
						return true;
				}
		}
		
		public bool shiftUp ()
		{
				// Polled every frame until it returns true. Inside the table, base and top speed
				// each rise by the gap to the next gear per second, then snap to the next gear and
				// reset the road targets. Example: from (45, 70), base rises 5 per second until it
				// reaches 50, then the car is at (50, 75) with targets 85 and 50.
				if (gearIndex < gearSpeedPairs.Length - 1) {
						if (currentBaseSpeed < gearSpeedPairs [gearIndex + 1].first) {
								currentBaseSpeed += MySmoothDeltaTime.deltaTime * (gearSpeedPairs [gearIndex + 1].first - gearSpeedPairs [gearIndex].first);
								currentTopSpeed += MySmoothDeltaTime.deltaTime * (gearSpeedPairs [gearIndex + 1].second - gearSpeedPairs [gearIndex].second);
								return false;
						} else {
								currentBaseSpeed = gearSpeedPairs [gearIndex + 1].first;
								currentTopSpeed = gearSpeedPairs [gearIndex + 1].second;
								extremeHighSpeed = currentTopSpeed + 10;
								extremeLowSpeed = currentBaseSpeed;
								gearIndex++;
								return true;
						}
				} else {
						// Past the last gear, up to nine extra steps each add 2 to base and top
						// speed at 2 per second. From (70, 95) the first step ends at (72, 97) and
						// the ninth at (88, 113); after that, calls return true and change
						// nothing.
						if (shiftUpExIndex >= shiftUpExCount)
								return true;
				
						if (currentBaseSpeed < gearSpeedPairs [gearIndex].first + shiftUpExValue * (shiftUpExIndex + 1)) {
								currentBaseSpeed += MySmoothDeltaTime.deltaTime * shiftUpExValue;
								currentTopSpeed += MySmoothDeltaTime.deltaTime * shiftUpExValue;
								return false;
						} else {
								currentBaseSpeed = gearSpeedPairs [gearIndex].first + shiftUpExValue * (shiftUpExIndex + 1);
								currentTopSpeed = gearSpeedPairs [gearIndex].second + shiftUpExValue * (shiftUpExIndex + 1);
								extremeHighSpeed = currentTopSpeed + 10;
								extremeLowSpeed = currentBaseSpeed;
								shiftUpExIndex++;
								return true;
						}
				}
		
		}
		
		public void crash ()
		{
				// CarController calls this every frame in Crash state, which keeps speed at zero.
				CarController.carSpeed = 0;
		}

		public void resetState ()
		{
				// Clears the states without running any entry or exit effects.
				carState = State_Null;
				carPreState = State_Null;
				carStateCache = State_Null;
		}

		public void reset ()
		{
				init ();
				transform.position = Vector3.zero + new Vector3 (0, 0, z_offset);
				transform.rotation = Quaternion.identity;
				rigidbody.useGravity = false;
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				isAlive = true;
				blood = originBlood;
				gearIndex = 0;
				shiftUpExIndex = 0;
				currentBaseSpeed = gearSpeedPairs [gearIndex].first;
				currentTopSpeed = gearSpeedPairs [gearIndex].second;
				CarController.carSpeed = 0;
				extremeHighSpeed = currentTopSpeed + 10;
				extremeLowSpeed = currentBaseSpeed;
				animation.Stop ();
				carRushOffset = 0;
				carRecoverOffset = 0;
				ignoreCoillision (false);
				renderer.material.shader = originShader;
				carState = State_Null;
				carPreState = State_Null;
				carStateCache = State_Null;
				blow.hide ();

				protect.renderer.enabled = false;
				protect.GetComponent<CarFire> ().enabled = false;
				// Zeroing the ring together with its running sum stops old tilt from carrying
				// over.
				for (int i=0; i<gravityQueue.Length; i++) {
						gravityQueue [i] = 0;
				}
				gravityQueueIndex = 0;
				preAllOfGravities = 0;
		}
	
		private void OnCollisionEnter (Collision collision)
		{
				// Only the first collision of a life is handled. Side and road-block tags raise
				// their own events, and other tags go straight to the shared crash handling.
				if (isAlive) {
						if (collision.gameObject.tag == "Side") {
								EventManager.onCollideSide ();
						} else if (collision.gameObject.tag == "RoadBlock") {
								EventManager.onCollideRoadBlock ();
						}
						Vector3[] contacts = new Vector3[collision.contacts.Length];	
						isAlive = false;
						rigidbody.useGravity = true;
						blow.hide ();
						// No life is lost during the first game.
						if (!GameData.isFirstStartGame) {
								blood--;
						}
						// Started before the state becomes Crash. The delayed check in
						// waitFuncWaitCrash reads that state when the wait ends.
						waitCrash ();
						carController.gameCtrl.setState (GameState.State.Crash);
						GameController.instance.uiCtrl.uiPlaying.onAccelerateRoadExit ();
						AudioController.stopSound (AudioName.Car_Engine);
						AudioController.stopSound (AudioName.OnAccelerateRoad);
						AudioController.stopSound (AudioName.OnDecelerateRoad);
						AudioController.playSound (AudioName.CarImpact);
						// The launch velocity is sideways from device tilt and forward from the
						// current carSpeed. An explosion then pushes from just inside the
						// collider's rear, three times stronger when the other object is tagged
						// AI.
						rigidbody.velocity = new Vector3 (-Input.acceleration.y * 20f, 0, CarController.carSpeed * 1f);
						if (collision.gameObject.tag == "AI") {
								rigidbody.AddExplosionForce (30f,
				                                             collider.bounds.center + new Vector3 (0, 0, -collider.bounds.extents.z + 0.1f),
				                                             20, 0, ForceMode.VelocityChange);
						} else {
								rigidbody.AddExplosionForce (10f,
				                                             collider.bounds.center + new Vector3 (0, 0, -collider.bounds.extents.z + 0.1f),
				                                             20, 0, ForceMode.VelocityChange);
						}

						// Stopping animations and restoring the shader and collisions undoes any
						// god-time or hide effect active at impact.
						animation.Stop ();
						renderer.material.shader = originShader;
						protect.renderer.enabled = false;
						protect.GetComponent<CarFire> ().enabled = false;

						ignoreCoillision (false);
				}
		}
	
		private Vector3 convertToLocalPos (Transform trans, Vector3 worldPos)
		{
				return worldPos - trans.position;
		}
	
		private void recover ()
		{
				// Places the car on the centre line, 11 units behind its normal z.
				transform.position = new Vector3 (0, 0, -11 + z_offset);
				transform.rotation = Quaternion.identity;
				rigidbody.useGravity = false;
				rigidbody.velocity = Vector3.zero;
				rigidbody.angularVelocity = Vector3.zero;
				isAlive = true;
				carRushOffset = 0;
				animation.Stop ();
				animation.Play ("carRecover");
				renderer.material.shader = originShader;
				ignoreCoillision (false);
				carState = State_Null;
				carPreState = State_Null;
				carStateCache = State_Null;
				// Recover state makes CarController ramp speed back to base over 0.5 seconds, then
				// switch to Play or Tutorial.
				carController.gameCtrl.setState (GameState.State.Recover);
				EventManager.onRecoverEnter ();

				protect.renderer.enabled = false;
				protect.GetComponent<CarFire> ().enabled = false;
				for (int i=0; i<gravityQueue.Length; i++) {
						gravityQueue [i] = 0;
				}
				gravityQueueIndex = 0;
				preAllOfGravities = 0;
		}

		public void rebirth ()
		{
				blood = originBlood;
				recover ();
		}

		private void waitCrash ()
		{
				// Stopping by name cancels a check still pending from an earlier crash. Unity only
				// stops coroutines by name when they were started with the string form, so both
				// calls use it.
				StopCoroutine ("waitFuncWaitCrash");
				StartCoroutine ("waitFuncWaitCrash", 2.5f);
		}
	
		private IEnumerator waitFuncWaitCrash (float waitTime)
		{
				yield return new WaitForSeconds (waitTime);
				// After 2.5 seconds this acts only if the state is still Crash. With lives left
				// the car recovers; otherwise the game ends.
				if (GameState.state == GameState.State.Crash) {
						if (blood > 0) {
								recover ();
						} else {
								GameController.instance.gameOver ();
						}
				}
		}
}
