/*
 * Controls one pooled traffic car that moves relative to the player. Each frame it shifts along z
 * by its own speed minus the player's speed. In the Normal state it may start one lane change once
 * close enough; in the Steering state it blinks a tail light, waits, then plays a move animation.
 * Every frame it also awards a pass when the player overtakes it, brakes or swerves for the road
 * obstacle in the blocked lane, and brakes behind slower AI cars. A collision turns it into
 * falling physics debris, and leaving the z window sends it back to the pool through destroy.
 * reset must run each time the car is reused.
 */
using UnityEngine;

public class Ai : MonoBehaviour 
{
	/// <summary>
	/// Added to UIPlaying.score once each time the player passes this car.
	/// </summary>
	private const int passCarScore = 10;
	/// <summary>
	/// Minimum gap along z between the rear of the front car and the nose of the rear car;
	/// lane-change checks use a tenth of it.
	/// </summary>
	public const float safeDistance = 20.0f;
	/// <summary>
	/// Sentinel start for the slowest-speed search in Update; if it is unchanged, no slow car was
	/// found ahead.
	/// </summary>
	private const float maxSpeed = 1000.0f;
	
	/// <summary>
	/// How close the road obstacle ahead must be before this car reacts to it.
	/// </summary>
	private const float distanceFromRoadExForSteering = 100f;
	
	private const int State_Null = -1;
	private const int State_Normal = 0;
	private const int State_Steering = 1;
	private const int State_Crash = 2;
	private const int State_Slow = 3;
	
	protected AiController aiCtrl;
	public GameObject car;
	public Ai_Type type;
	public int aiStyle;
	public SteeringType steeringType;
	public int laneType;
	public float aiSpeed;
	/// <summary>
	/// Makes the pass award happen once per reuse.
	/// </summary>
	private bool isPassCar;
	public float aiLength;
	
	/// <summary>
	/// Speed at the start of the current braking; slowToSpeed bases its deceleration on it.
	/// </summary>
	private float aiOriginSpeed;
	public bool hasForceSlow;
	/// <summary>
	/// Horizontal offset added to originPos.x on every steering frame; it is cleared when a lane
	/// change ends.
	/// </summary>
	public float steeringVariable;
	private Vector3 originPos;
	private float oneLightTime;
	private float lightToggleTimeLeft;
	private float timeWait;
	private float waitTimeLeft;
	private bool isWaitOver;
	private Renderer tailLight_L;
	private Renderer tailLight_R;
	public AiSteeringHelper aiSteeringHelper;
	/// <summary>
	/// The state values are the State_ constants above; setState is the only way to change them
	/// after reset.
	/// </summary>
	private int aiState = State_Normal;
	private bool isAlive = true;
	private bool isInit;
	/// <summary>
	/// World z position below which the car tries its one lane change; reset re-rolls it.
	/// </summary>
	private float distanceFromCarForSteering = 40.0f;
	private bool needSteering = true;
	
	/// <summary>
	/// Indexed by road level minus one; levels above the table share the last row.
	/// </summary>
	private static Pairf[] steeringDistanceRanges = new Pairf[]{
		//所在关卡	distance[from,to]
		new Pairf(20,40),//1
		new Pairf(30,45),//2
		new Pairf(30,50),//3
		new Pairf(35,50),//4
		new Pairf(40,50)//5+
	};
	
	/// <summary>
	/// Number of blink intervals that fit into the first lane change at each level.
	/// </summary>
	private static int[] lightCountList = new int[]{7,5,5,5,3};
	/// <summary>
	/// Lane the car is moving into, or must keep clear of. While it is set, the second isInDistance
	/// overload treats the car as being in both lanes.
	/// </summary>
	public class AiSteeringHelper
	{
		public int laneType;
	}
	/************************************
	  						初始化	
	 ************************************/
	/* 复用中初始化 */
	public void reset()
	{
		// init runs only once per object, but everything below is re-seeded on every reuse from
		// the pool.
		init();
		gameObject.SetActiveRecursively(true);
		rigidbody.useGravity = false;
		rigidbody.velocity = Vector3.zero;
		rigidbody.angularVelocity = Vector3.zero;
		transform.rotation = Quaternion.identity;
		isAlive = true;
		needSteering = true;
		hasForceSlow = false;
		isPassCar = false;
		aiSteeringHelper = null;
		aiState = State_Normal;
		steeringVariable = 0.0f;
		originPos = transform.position;
		aiOriginSpeed = aiSpeed;
		if(tailLight_L) tailLight_L.enabled = false;
		if(tailLight_R) tailLight_R.enabled = false;
		// countLevel 1 maps to row 0, countLevel 5 to row 4, and countLevel 7 is capped at row 4.
		int levelIndex = RoadController.countLevel >= steeringDistanceRanges.Length ? steeringDistanceRanges.Length-1 : RoadController.countLevel-1;
		//根据道路等级选择AI车变道最小最远距离
		distanceFromCarForSteering = Random.Range(steeringDistanceRanges[levelIndex].first,steeringDistanceRanges[levelIndex].second);
		//(距离-变道距离) / （本车速度-对面车辆速度） = 何时碰撞（秒）
		float t = (distanceFromCarForSteering - aiLength*0.5f)/(CarController.carSpeed - aiSpeed);
		// Continuing the example, 1.9 - 1 = 0.9 s of blinking before the move. The wait is clamped
		// to between 0 and 1 s.
		timeWait = t - 1.0f;
		if(timeWait < 0)
			timeWait = 0.0f;
		else if(timeWait > 1.0f)
			timeWait = 1.0f;
		
		float timeUpdateFirstMove = timeWait+1.0f;//第一次变道总时间
		// Continuing the example, a total of 1.9 s over 7 blinks at level 1 gives about 0.27 s per
		// toggle.
		oneLightTime = timeUpdateFirstMove/lightCountList[levelIndex];
		lightToggleTimeLeft = 0.0f;
		waitTimeLeft = timeWait;
		isWaitOver = false;
		// With only two lanes open, the car is marked at once as also occupying the free lane.
		if(AiCreator.isTwoLanes)
		{
			onRoadBlockEnter();
		}
	}
	
	private void init()
	{
		if(isInit)
			return;
		
		// Caches the parent controller and the car's length from its renderer bounds. The car to
		// compare against defaults to the player's current car, and the tail lights are found by
		// child name.
		aiCtrl = transform.parent.GetComponent<AiController>();
		if(car == null)
		{
			car = aiCtrl.gameCtrl.carCtrl.currentCar.gameObject;
		}
		aiLength = this.renderer.bounds.size.z;//Calc CarLength;
		for(int i=0;i<transform.childCount;i++)
		{
			if(transform.GetChild(i).gameObject.name == "tailLight_L")
			{
				tailLight_L = transform.GetChild(i).renderer;
			}
			else if(transform.GetChild(i).gameObject.name == "tailLight_R")
			{
				tailLight_R = transform.GetChild(i).renderer;
			}
		}
		isInit = true;
	}
	
	void Start () {
		init();
	}
	
	void Update () 
	{
		// Cars freeze completely while the UI or the tutorial is showing.
		if(GameState.state == GameState.State.UI || GameState.state == GameState.State.Tutorial) 
			return;
		if(!isAlive)
			return;

		if(aiState == State_Normal)
		{
			if(steeringType != SteeringType.Null && needSteering)
			{
				// Raw world z is compared with the threshold, so distances are measured from z =
				// 0.
				if(transform.position.z < distanceFromCarForSteering)
				{
					if(!AiCreator.isTwoLanes)
					{
						if(steering())
						{
							setState(State_Steering);
						}
						// Cleared whether or not the lane change started, so each car makes one
						// attempt per reuse.
						needSteering = false;
					}
				}
			}
		}
		//变道操作
		else if(aiState == State_Steering)
		{
			// Toggles only the light on the side of the turn, once per oneLightTime.
			lightToggleTimeLeft -= Time.deltaTime;//waitLight
			if(lightToggleTimeLeft < 0)
			{
				lightToggleTimeLeft = oneLightTime;
				if(steeringType == SteeringType.Left)
				{
					if(tailLight_L != null)
						tailLight_L.enabled = !tailLight_L.enabled;
					
				}
				else
				{
					if(tailLight_R != null)
						tailLight_R.enabled = !tailLight_R.enabled;
				}
			}
			waitTimeLeft -= Time.deltaTime;//waitLight
			// isWaitOver ensures the move animation starts only once per lane change.
			if(waitTimeLeft < 0 && !isWaitOver)
			{
				isWaitOver = true;
				switch(steeringType)
				{
					case SteeringType.Left:
						animation.Play("aiMoveLeft");
						break;
					case SteeringType.Right:
						animation.Play("aiMoveRight");
						break;
				}
			}
			//move Horizontally
			transform.position = new Vector3(originPos.x+steeringVariable,transform.position.y,transform.position.z);
			// When the animation has stopped after the wait, the lane change ends: the lights go
			// off, the timers reset, and the car returns to Normal.
			if(!animation.isPlaying && isWaitOver)
			{
				if(tailLight_L != null)
					tailLight_L.enabled = false;
				if(tailLight_R != null)
					tailLight_R.enabled = false;
				steeringType = SteeringType.Null;
				steeringVariable = 0.0f;
				isWaitOver = false;
				lightToggleTimeLeft = 0.0f;
				waitTimeLeft = timeWait;
				setState(State_Normal);
			}
		}
		if(!GameController.isUseFixedUpdate && GameState.state != GameState.State.Pause)//not SinglyPlayMode Update
		{
			// Motion relative to the player: at own speed 10 and player speed 30, the car drifts
			// 20 units per second toward negative z.
			transform.position += new Vector3(0,0,(aiSpeed-CarController.carSpeed)*MySmoothDeltaTime.deltaTime);
		}
		// Cars more than their own length plus 10 behind z = 0, or beyond z = 80, go back to the
		// pool.
		if(transform.position.z < -10-this.renderer.bounds.size.z || transform.position.z > 80)
		{
			destroy();
		}
		// The car counts as passed once its z is below the player car's z, but only during the
		// Play state.
		if(transform.position.z < car.transform.position.z && !isPassCar && GameState.state == GameState.State.Play)
		{
			isPassCar = true;
			onPassCar();
		}
		// Reacts only in the Normal state and only in the blocked lane. A roadblock within
		// safeDistance makes the car brake to a stop over 10 units; anything else, or a roadblock
		// further away, triggers a random lane change.
		if(aiState == State_Normal && RoadEx.currentRoadEx != null && laneType == AiCreator.limitLane && isInDistance(transform,aiLength,laneType,RoadEx.currentRoadEx.transform,RoadEx.currentRoadEx.length,RoadEx.currentRoadEx.laneType,distanceFromRoadExForSteering))
		{
			if(RoadEx.currentRoadEx.roadex_Type == RoadEx.RoadEx_Type.RoadBlock && isInDistance(transform,aiLength,laneType,RoadEx.currentRoadEx.transform,RoadEx.currentRoadEx.length,RoadEx.currentRoadEx.laneType,safeDistance))
			{
				//减速
				slowToSpeed(0,10);
			}
			else
			{
				//强制变道
				steeringType = (SteeringType)Random.Range((int)SteeringType.Left,(int)SteeringType.Right+1);
				// Random.Range excludes its upper int bound, so this yields only Left or Right.
				forceSteering(steeringType);
			}
		}
			
		//update
		float minSpeed = maxSpeed;
		Ai otherAi;
		Ai slowestAiAhead = null;
		for(int i=0;i<aiCtrl.createdAis.Count;i++)
		{
			otherAi = aiCtrl.createdAis[i];
			if(this != otherAi)
			{
				if(transform.position.z < otherAi.transform.position.z)
				{
					if(!isSafeFront(otherAi) && minSpeed > otherAi.aiSpeed)
					{
						minSpeed = otherAi.aiSpeed;
						slowestAiAhead = otherAi;
					}
				}
			}
		}
		if(minSpeed != maxSpeed)
		{
			if(aiSpeed > minSpeed)
			{
				// Brakes to that car's speed over half of the current gap.
				slowToSpeed(minSpeed,getSpaceDistance(this,slowestAiAhead)*0.5f);
			}
		}
	}
	
	void onPassCar()
	{
		UIPlaying.score += passCarScore;
		EventManager.onPassCar();
		AudioController.playSound(AudioName.PassCar);
		aiCtrl.onPassCar(laneType);
	}
	
	bool isInLane(int laneTypeL,int laneTypeR)
	{
		if(laneTypeL == laneTypeR)
			return true;
		
		return false;
	}
	
	/// <summary>
	/// Example: front at z = 30 with length 4, back at z = 20 with length 4 gives 28 - 22 = 6,
	/// which is within a distance of 20.
	/// </summary>
	bool isInDistance(Transform backTrans,float backLength,int backLaneType,Transform frontTrans,float frontLength,int frontLaneType,float distance)
	{
		//backTrans与frontTrans在同一车道且距离小于distance返回true
		if(backLaneType == frontLaneType)
		{
			if(frontTrans.position.z - frontLength*0.5f - (backTrans.position.z + backLength*0.5f) < distance)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Lane match also counts either car's lane-change target, so a car switching lanes blocks both
	/// of its lanes.
	/// </summary>
	bool isInDistance(Ai backAi,Ai frontAi,float distance)
	{
		bool isSameLane = backAi.laneType == frontAi.laneType;
		bool isFrontSteering = frontAi.aiSteeringHelper != null && backAi.laneType == frontAi.aiSteeringHelper.laneType;
		bool isBackSteering = backAi.aiSteeringHelper != null && backAi.aiSteeringHelper.laneType == frontAi.laneType;
		bool isBothSteering = backAi.aiSteeringHelper != null && frontAi.aiSteeringHelper != null && backAi.aiSteeringHelper.laneType == frontAi.aiSteeringHelper.laneType;
		
		if(isSameLane || isFrontSteering || isBackSteering || isBothSteering)
		{
			if(frontAi.transform.position.z - frontAi.aiLength*0.5f - (backAi.transform.position.z + backAi.aiLength*0.5f) < distance)
			{
				return true;
			}
		}
		
		return false;
	}
	
	float getSpaceDistance(Ai backAi,Ai frontAi)
	{
		return frontAi.transform.position.z - frontAi.aiLength*0.5f - (backAi.transform.position.z + backAi.aiLength*0.5f);
	}
	
	bool isSafeFront(Ai other)
	{
		return !isInDistance(this,other,safeDistance);
	}
	
	bool isSafeBack(Ai other)
	{
		return !isInDistance(other,this,safeDistance);
	}
	
	bool slowToSpeed(float otherSpeed,float _slowDistance)
	{
		// Constant deceleration from (start - target)^2 / (2 * distance). Example: start 20,
		// target 10, distance 10 gives 5 units/s². It returns true once the speed is matched.
		var a = (aiOriginSpeed-otherSpeed)*(aiOriginSpeed-otherSpeed)/(_slowDistance*2);
		// With no gap left (the cars overlap) the speed is matched at once.
		if((aiSpeed-otherSpeed) > 0.01f && _slowDistance > 0)
		{
			aiSpeed -= a*MySmoothDeltaTime.deltaTime;
			return false;
		}
		else
		{
			aiSpeed = otherSpeed;
			aiOriginSpeed = aiSpeed;
		}
		return true;
	}
	
	int getLaneTypeBySteering(int curLaneType,SteeringType stType)
	{
		if(stType == SteeringType.Left)
		{
			// Lanes are numbered 0 to 2, with Left decreasing the lane number.
			return curLaneType = curLaneType - 1;
		}
		else if(stType == SteeringType.Right)
		{
			return curLaneType = curLaneType + 1;
		}
		return curLaneType;
	}
	
	/// <summary>
	/// Rejects moves off the road edge or into the blocked lane. It then sets laneType to the
	/// target temporarily, so isInDistance checks the target lane with a 2-unit gap, and restores
	/// it on every exit.
	/// </summary>
	bool isCanSteering(SteeringType stType)
	{
		if(laneType == 0 && stType == SteeringType.Left)
			return false;
		if(laneType == 2 && stType == SteeringType.Right)
			return false;
		
		bool isSafe = true;
		//check SafeDistance
		int tmpLaneType = laneType;
		laneType = getLaneTypeBySteering(laneType,stType);
		if(laneType == AiCreator.limitLane)
		{
			laneType = tmpLaneType;
			return false;
		}
		
		for(int i=0;i<aiCtrl.createdAis.Count;i++)
		{
			Ai otherAi = aiCtrl.createdAis[i];
			if(this != otherAi)
			{
				if(transform.position.z < otherAi.transform.position.z)
				{
					if(isInDistance(this,otherAi,safeDistance/10.0f))
						isSafe = false;
				}
				else
				{
					if(isInDistance(otherAi,this,safeDistance/10.0f))
						isSafe = false;
				}
			}
		}
		laneType = tmpLaneType;
		return isSafe;
	}
	
	public bool forceSteering(SteeringType type)
	{
		steeringType = type;
		if(steering())
		{
			setState(State_Steering);
			return true;
		}
		return false;
	}
		
	/// <summary>
	/// Halves the speed directly, without changing aiOriginSpeed.
	/// </summary>
	public bool forceSlow()
	{
		aiSpeed = aiSpeed*0.5f;
		hasForceSlow = true;
		return true;
	}
	/***********状态机***********/
	void setState(int state)
	{
		// Re-entering the current state is ignored, so onStateEnter runs only on a real change.
		if(state == aiState)
			return;
		
		aiState = state;
		onStateEnter(aiState);
	}
	
	void onStateEnter(int state)
	{
		// The position after each lane change becomes the base for the next horizontal offset.
		if(state == State_Normal)
		{
			originPos = transform.position;
		}
	}
	
	void OnCollisionEnter(Collision collision)
	{
		if(isAlive)
		{
			// Big cars keep a third of their speed and the others half, now as physics velocity
			// with gravity on; Update stops driving the car afterwards.
			if(type == Ai_Type.Big)
				rigidbody.velocity = new Vector3(0,0,aiSpeed*1.0f/3);
			else
				rigidbody.velocity = new Vector3(0,0,aiSpeed*1.0f/2);
			rigidbody.useGravity = true;
			isAlive = false;
			
			animation.Stop();
			if(tailLight_L != null)
				tailLight_L.enabled = false;
			if(tailLight_R != null)
				tailLight_R.enabled = false;
			
			setState(State_Crash);
		}
	}
	
	public void destroy()
	{
		// Takes the car out of the active list before deactivating it and handing it back to the
		// pool.
		aiCtrl.removeAi(this);
		isAlive = false;
		gameObject.SetActiveRecursively(false);
		aiCtrl.aiStorage.putBackAi(this);
		transform.parent = aiCtrl.aiStorage.transform;
		transform.localPosition = Vector3.zero;
	}
	
	bool steering()
	{
		// No new lane change starts while a move animation is still playing.
		if(animation.isPlaying)
		{
			return false;
		}
		
		if(steeringType == SteeringType.Intelligence)
		{
			// Intelligence steers toward the player's side: a car more than 1.5 units to the
			// player's right turns Left, and within 1.5 units it does not turn.
			float vx = transform.position.x - car.transform.position.x;
			if(vx > 1.5f)
			{
				steeringType = SteeringType.Left;
			}
			else if(vx < -1.5f)
			{
				steeringType = SteeringType.Right;
			}
			else
			{
				steeringType = SteeringType.Null;
				return false;
			}
		}
		bool success = false;
		if(isCanSteering(steeringType))
		{
			success = true;
		}
		else
		{
			// If the chosen side is blocked, the opposite side is tried once.
			swapSteeringType();
		}
		if(!success && !isCanSteering(steeringType))
			return false;
		
		// The target lane is recorded only in three-lane mode; in two-lane mode reset already set
		// the helper.
		if(!AiCreator.isTwoLanes)
		{
			aiSteeringHelper = new AiSteeringHelper();
			aiSteeringHelper.laneType = getLaneTypeBySteering(laneType,steeringType);
		}
		return true;
	}
	
	void swapSteeringType()
	{
		if(steeringType == SteeringType.Left)
		{
			steeringType = SteeringType.Right;
		}
		else if(steeringType == SteeringType.Right)
		{
			steeringType = SteeringType.Left;
		}
	}
	
	void onSteeringStart()
	{
	}

	public void onTailLight(int type)
	{
	}
	
	void onSteeringEnd()
	{
		// In two-lane mode, the car's lane becomes the first lane that is neither the helper's
		// lane nor the blocked one.
		if(AiCreator.isTwoLanes)
		{
			for(int i = 0;i < 3;i ++)
			{
				if(i != aiSteeringHelper.laneType && i != AiCreator.limitLane)
				{
					laneType = i;
					break;
				}
			}
		}
		else
		{
			if(aiSteeringHelper != null)
				laneType = aiSteeringHelper.laneType;
			
			aiSteeringHelper = null;
		}
		tailLight_L.enabled = false;
		tailLight_R.enabled = false;
	}
	
	public void onRoadBlockEnter()
	{
		aiSteeringHelper = new AiSteeringHelper();
		// Example: a car in blocked lane 0 targets lane 2. A car in lane 1 with lane 0 blocked
		// targets lane 2, the first free lane. A blocked middle lane leaves the target at the int
		// default of 0.
		if(laneType == AiCreator.limitLane)
		{
			if(laneType == 0)
				aiSteeringHelper.laneType = 2;
			else if(laneType == 2)
				aiSteeringHelper.laneType = 0;
		}
		else
		{
			for(int i = 0;i < 3;i ++)
			{
				if(i != laneType && i != AiCreator.limitLane)
				{
					aiSteeringHelper.laneType = i;
					break;
				}
			}
		}
	}
	
	public void onRoadBlockExit()
	{
		// During a lane change the helper is kept until the move finishes.
		if(aiState != State_Steering)
			aiSteeringHelper = null;
	}
	
	/// <summary>
	/// Only Big changes behaviour in the shown code: it keeps less speed after a crash.
	/// </summary>
	public enum Ai_Type
	{
		Small,
		Middle,
		Big
	}
	
	/// <summary>
	/// Intelligence is resolved into Left, Right or Null inside steering().
	/// </summary>
	public enum SteeringType
	{
		Null,
		Left,
		Right,
		Intelligence
	}
}
