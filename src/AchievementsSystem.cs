/*
 * Turns gameplay events into one-time achievements and builds progress text for them. Each event
 * hook either sets a per-run flag or compares a stored total (GameData.statistics,
 * GameData.goldAmounts or RoadController.distance) with a threshold, then calls obtainAchievement.
 * That method skips achievements already earned, records new ones in GameData and then runs every
 * registered callback. The per-run flags and counters are shared static state: onGameStart clears
 * them, the hooks update them during play, and onGameOver reads them. Both lookup tables are
 * indexed by the integer value of ACHIVMENT_TYPE.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementsSystem
{
	
	/// <summary>
	/// obtainAchievement reads the logged name from this array at (int)type, so adding an entry out
	/// of enum order mislabels every later achievement. The constructor takes its arguments as
	/// name, bonus, description.
	/// </summary>
	public static AchievementsContent[] achievementsContents = new AchievementsContent[]{//元素需要和AchivementsType枚举对应
		new AchievementsContent("Very First",50,"Finish one game"),
		new AchievementsContent("Second Sight",50,"Drive through the first tunnel"),
		new AchievementsContent("Jazz It Up",250,"Use some tool first time"),
		new AchievementsContent("Safety First",500,"Use 10 shields in total"),
		new AchievementsContent("No Risk",1250,"Use 50 shields in total"),
		new AchievementsContent("See It",250,"Use 5 fog lamps in total"),
		new AchievementsContent("World HD",1000,"Use 20 fog lamps in total"),
		new AchievementsContent("Holy Light",500,"Revive and go on driving once"),
		new AchievementsContent("Magnet Works",250,"Get the magnet first time"),
		new AchievementsContent("Money? Money!",250,"Collect 100 coins in one game"),
		new AchievementsContent("Damn It",100,"Game over before overtaking"),
		new AchievementsContent("Road Side?!",50,"Run into road edge and crash"),
		new AchievementsContent("In the Way!",150,"Run into roadblock and crash"),
		new AchievementsContent("Got You!",500,"Game over with a shield"),
		new AchievementsContent("Kick Ass",250,"Drive 10 seconds at full speed"),
		new AchievementsContent("Speed Devil",250,"Drive 30 seconds at full speed"),
		new AchievementsContent("Oh! Wind",100,"Enter the acceleration zone"),
		new AchievementsContent("No Speeding",100,"Enter the deceleration zone"),
		new AchievementsContent("Driver Novice",250,"Score over 5,000"),
		new AchievementsContent("Driver Pro",500,"Score over 10,000"),
		new AchievementsContent("Driver Master",2500,"Score over 50,000"),
		new AchievementsContent("Joy Ride",100,"Drive over 5km"),
		new AchievementsContent("Drive Safely",1000,"Drive over 20km"),
		new AchievementsContent("Drive Tired",2500,"Drive over 50km"),
		new AchievementsContent("Hit the Road",1500,"Total distance is over 100km"),
		new AchievementsContent("Oh, boy!",5000,"Total distance is over 10,000km"),
		new AchievementsContent("Kick Back",200,"Play for 10 total minutes"),
		new AchievementsContent("Play 24-7",5000,"Play for 2 total hours"),
		new AchievementsContent("For a Change",250,"Change the controlled car"),
		new AchievementsContent("Dark Knight",5000,"Buy Dark Knight"),
		new AchievementsContent("Hot Sand",3500,"Buy Hot Sand"),
		new AchievementsContent("Silver Star",2500,"Buy Silver Star"),
		new AchievementsContent("Rose Flame",1500,"Buy Rose Flame"),
		new AchievementsContent("Snow White",1000,"Buy Snow White"),
		new AchievementsContent("Blue Bird",500,"Buy Blue Bird"),
		new AchievementsContent("Big Garage",2500,"Own all cars"),
		new AchievementsContent("Build Wealth",500,"Own 5,000 coins"),
		new AchievementsContent("Super Saving",2500,"Own 100,000 coins"),
		new AchievementsContent("Chip in",250,"Spend 5,000 coins in total"),
		new AchievementsContent("Spender",1250,"Spend 100,000 coins in total")
		
		};
	
	//游戏流程变量
	static bool isPassCar;
	/// <summary>
	/// Each flag is set by its own event hook during a run and read only once, in onGameOver.
	/// </summary>
	static bool isCollideSide;
	static bool isCollideRoadBlock;
	static bool isInHide;
	/// <summary>
	/// Seconds of unbroken acceleration; any call to onSlowDownUpdate sets it back to zero.
	/// </summary>
	static float topSpeedTimeCount;
	/// <summary>
	/// Coins picked up in the current run; onGameStart resets it.
	/// </summary>
	static int oneGameGoldCount;
	
	/// <summary>
	/// Display record for one achievement. Note that the constructor's parameter order (name,
	/// bonus, describe) differs from the order of the fields.
	/// </summary>
	public struct AchievementsContent
	{
		public string name;
		public string describe;
		public int bonus;
		public AchievementsContent(string _name,int _bonus,string _describe)
		{
			name = _name;
			describe = _describe;
			bonus = _bonus;
		}
	}
	/// <summary>
	/// Returns a suffix such as " (7/10)" for count-based achievements and " (52%)" for money-based
	/// ones. No value is clamped, so it can read past its target, for example " (12/10)".
	/// </summary>
	public static string  getAchievementProgress(ACHIVMENT_TYPE type)
	{
		// Any type without a case returns null; appending null with + in C# adds nothing.
		string progressString = null;
		switch(type)//特殊处理的成就类型：
		{
			case ACHIVMENT_TYPE.SafetyFirst:
				progressString = " (" + (int)GameData.statistics[(int)STATISTICS_TYPE.USE_SHIELD] + "/10)";
				break;
			case ACHIVMENT_TYPE.NoRisk:
				progressString = " (" + (int)GameData.statistics[(int)STATISTICS_TYPE.USE_SHIELD] + "/50)";
				break;
			case ACHIVMENT_TYPE.SeeIt:
				progressString = " (" + (int)GameData.statistics[(int)STATISTICS_TYPE.USE_FOGLAMP] + "/5)";
				break;
			case ACHIVMENT_TYPE.WorldHD:
				progressString = " (" + (int)GameData.statistics[(int)STATISTICS_TYPE.USE_FOGLAMP] + "/20)";
				break;
			case ACHIVMENT_TYPE.HittheRoad:
				// The cast binds before the division, so the whole-number part is divided by 1000:
				// a distance of 25,400 shows " (25/100)".
				progressString = " (" + (int)GameData.statistics[(int)STATISTICS_TYPE.DRIVING_DISTANCE]/1000 + "/100)";
				break;
			case ACHIVMENT_TYPE.Ohboy:
				progressString = " (" + (int)GameData.statistics[(int)STATISTICS_TYPE.DRIVING_DISTANCE]/1000 + "/10000)";
				break;
			case ACHIVMENT_TYPE.KickBack:
				// Playing time is stored in seconds and shown in whole minutes: 754 s gives 754/60
				// = 12, so " (12/10)".
				progressString = " (" + (int)GameData.statistics[(int)STATISTICS_TYPE.PLAYING_TIME]/60 + "/10)";
				break;
			case ACHIVMENT_TYPE.Play24_7:
				progressString = " (" + (int)GameData.statistics[(int)STATISTICS_TYPE.PLAYING_TIME]/60 + "/120)";
				break;
			case ACHIVMENT_TYPE.BuildWealth:
				int gold = GameData.goldAmounts;
				// Dividing by 50 gives a percentage of 5,000: 2,600 coins gives 52%. The /1000
				// cases below give a percentage of 100,000 in the same way.
				int percent = gold/50;
				progressString = " (" + percent + "%)";
				break;
			case ACHIVMENT_TYPE.SuperSaving:
				int gold2 = GameData.goldAmounts;
				int percent2 = gold2/1000;
				progressString = " (" + percent2 + "%)";
				break;
			case ACHIVMENT_TYPE.Chipin:
				int usegold = (int)GameData.statistics[(int)STATISTICS_TYPE.USE_GOLD];
				int percent3 = usegold/50;
				progressString = " (" + percent3 + "%)";
				break;
			case ACHIVMENT_TYPE.Spender:
				int usegold2 = (int)GameData.statistics[(int)STATISTICS_TYPE.USE_GOLD];
				int percent4 = usegold2/1000;
				progressString = " (" + percent4 + "%)";
				break;
		}
		return progressString;
	}
	
	/* 完成成就后的回调 */
	public delegate void ObtainAchievementMethod(ACHIVMENT_TYPE type);
	/// <summary>
	/// A static list, so callbacks stay registered across games until
	/// unRegisterAllObtainAchievementMethod is called. Registering the same delegate twice makes it
	/// run twice.
	/// </summary>
	static List<ObtainAchievementMethod> obtainAchievementMethods = new List<ObtainAchievementMethod>();
	
	public static void unRegisterAllObtainAchievementMethod()
	{
		obtainAchievementMethods.Clear();
	}
	
	/* 在合适的地方添加游戏完成时需要执行的回调：如显示成就UI */
	public static void registerObtainAchievementMethod(ObtainAchievementMethod newMethod)
	{
		obtainAchievementMethods.Add(newMethod);
	}
	
	/* 完成成就的统一接口 */
	public static void obtainAchievement(ACHIVMENT_TYPE type)
	{
		// The same index selects both the stored flag and the content entry.
		int index = (int)type;
		// This guard lets hooks re-check thresholds on every frame: after the first grant, each
		// later call returns here without logging or running callbacks.
		if(GameData.achivements[index])
			return;
		
		// The achievement is recorded in GameData before the callbacks run, so callbacks already
		// see it as obtained.
		Debug.LogWarning("------->>>>>>Obtain achievement:"+achievementsContents[index].name);
		//获得成就
		GameData.obtainAchievement(index);
		//回调
		for(int i = 0;i < obtainAchievementMethods.Count;i ++)
		{
			// Null entries are skipped rather than invoked.
			if(obtainAchievementMethods[i] != null)
				obtainAchievementMethods[i](type);
		}
	}
	
	/**************/
	/* 执行事件：1） 更新一些统计数据，如游戏时长；2）判断一些游戏过程以显示对应成就*/
	/* 【初始化】 */
	public static void onGameStart()
	{
		// Must run before each game, or flags left over from the previous run would affect this
		// run's onGameOver.
		isPassCar = false;
		isCollideSide = false;
		isCollideRoadBlock = false;
		isInHide = false;
		topSpeedTimeCount = 0.0f;
		oneGameGoldCount = 0;
	}
	
	/* 【游戏结束】 */
	public static void onGameOver()
	{
		//判断
		if(!isPassCar)
			obtainAchievement(ACHIVMENT_TYPE.DamnIt);
		// DamnIt (checked just above) needs no onPassCar call this run. Several crash causes can
		// each be granted at the same game over.
		if(isCollideSide)
			obtainAchievement(ACHIVMENT_TYPE.RoadSide);
		if(isCollideRoadBlock)
			obtainAchievement(ACHIVMENT_TYPE.IntheWay);
		// GotYou needs the hidden state to be still set when the game ends, that is, no onHideExit
		// after the last onHideEnter.
		if(isInHide)
			obtainAchievement(ACHIVMENT_TYPE.GotYou);
		// VeryFirst is requested at every game over; after the first time, the guard in
		// obtainAchievement makes it a no-op.
		obtainAchievement(ACHIVMENT_TYPE.VeryFirst);
	}
	
	/* 【恢复入口时】 */
	public static void onRecoverEnter()
	{
		// Reviving clears the crash-cause and hide flags but not isPassCar, so only crashes after
		// the last revive count. Passes from any point in the run still prevent DamnIt.
		isInHide = false;
		isCollideSide = false;
		isCollideRoadBlock = false;
	}
	
	/* 【穿过隧道时】 */
	public static void onExitTunnel()
	{
		obtainAchievement(ACHIVMENT_TYPE.SecondSight);
	}
	
	/* 【使用道具时】 */
	public static void onUseItem(GameProp.Type itemType)
	{
		// Only Hide and Magnet items grant JazzItUp. The shield and fog-lamp checks read the
		// stored statistics, so those counts must already include this use when the hook is
		// called.
		if(itemType == GameProp.Type.Hide || itemType == GameProp.Type.Magnet)
			obtainAchievement(ACHIVMENT_TYPE.JazzItUp);
		if(GameData.statistics[(int)STATISTICS_TYPE.USE_SHIELD] >= 10)
			obtainAchievement(ACHIVMENT_TYPE.SafetyFirst);
		if(GameData.statistics[(int)STATISTICS_TYPE.USE_SHIELD] >= 50)
			obtainAchievement(ACHIVMENT_TYPE.NoRisk);
		if(GameData.statistics[(int)STATISTICS_TYPE.USE_FOGLAMP] >= 5)
			obtainAchievement(ACHIVMENT_TYPE.SeeIt);
		if(GameData.statistics[(int)STATISTICS_TYPE.USE_FOGLAMP] >= 20)
			obtainAchievement(ACHIVMENT_TYPE.WorldHD);
	}
	
	/* 【生命恢复时】 */
	public static void onRecoverLife()
	{
		obtainAchievement(ACHIVMENT_TYPE.HolyLight);
	}
	
	/* 【磁铁时】 */
	public static void onGoldMagnet()
	{
		obtainAchievement(ACHIVMENT_TYPE.MagnetWorks);
	}
	
	/* 【超越前车时】 */
	public static void onPassCar()
	{
		isPassCar = true;
	}
	
	/* 【碰撞路边时】 */
	public static void onCollideSide()
	{
		isCollideSide = true;
	}
	
	/* 【碰撞路障时】 */
	public static void onCollideRoadBlock()
	{
		isCollideRoadBlock = true;
	}
	
	/* 【进入隐形状态时】 */
	public static void onHideEnter()
	{
		isInHide = true;
	}
	
	/* 【退出隐形状态时】 */
	public static void onHideExit()
	{
		isInHide = false;
	}
	
	/* 【减速时】 */
	public static void onSlowDownUpdate()
	{
		// Slowing down resets the streak, so the full-speed achievements require continuous time.
		topSpeedTimeCount = 0.0f;
	}
	
	/* 【加速时】 */
	public static void onSpeedUpUpdate(float deltaTime)
	{
		// At 60 fps each call adds about 0.0167 s. Because the test is strictly greater than 10,
		// KickAss is granted on roughly the 601st frame of one streak.
		topSpeedTimeCount += deltaTime;
		if(topSpeedTimeCount > 10.0f)
			obtainAchievement(ACHIVMENT_TYPE.KickAss);
		if(topSpeedTimeCount > 30.0f)
			obtainAchievement(ACHIVMENT_TYPE.SpeedDevil);
	}
	
	/* 【进入加速区时】 */
	public static void onEnterAccelerateRoad()
	{
		obtainAchievement(ACHIVMENT_TYPE.OhWind);
	}
	
	/* 【进入减速区时】 */
	public static void onEnterDecelerateRoad()
	{
		obtainAchievement(ACHIVMENT_TYPE.NoSpeeding);
	}
	
	/* 【每局游戏分数更新时】 */
	public static void onScoreUpdate(float currentScore)
	{
		// The checks are independent, so a jump from 4,000 to 60,000 grants all three at once.
		if(currentScore > 5000)
			obtainAchievement(ACHIVMENT_TYPE.DriverNovice);
		if(currentScore > 10000)
			obtainAchievement(ACHIVMENT_TYPE.DriverPro);
		if(currentScore > 50000)
			obtainAchievement(ACHIVMENT_TYPE.DriverMaster);
	}
	
	/* 【行驶距离更新时】*/
	public static void onDistanceUpdate(float deltaDistance)
	{
		// RoadController.distance is the current run's distance (5,000 per 5 km). The two later
		// checks use the lifetime statistic, where 10,000,000 matches 10,000 km.
		if(RoadController.distance > 5000)
			obtainAchievement(ACHIVMENT_TYPE.JoyRide);
		if(RoadController.distance > 20000)
			obtainAchievement(ACHIVMENT_TYPE.DriveSafely);
		if(RoadController.distance > 50000)
			obtainAchievement(ACHIVMENT_TYPE.DriveTired);
		if(GameData.statistics[(int)STATISTICS_TYPE.DRIVING_DISTANCE] > 100000)
			obtainAchievement(ACHIVMENT_TYPE.HittheRoad);
		if(GameData.statistics[(int)STATISTICS_TYPE.DRIVING_DISTANCE] > 10000000)
			obtainAchievement(ACHIVMENT_TYPE.Ohboy);
	}
	
	/* 【游戏时长更新时】*/
	public static void onPlayTimeUpdate(float deltaTime)
	{
		// PLAYING_TIME is in seconds: 10*60 = 600 is 10 minutes, and 2*60*60 = 7,200 is 2 hours.
		if(GameData.statistics[(int)STATISTICS_TYPE.PLAYING_TIME] > 10*60)
			obtainAchievement(ACHIVMENT_TYPE.KickBack);
		if(GameData.statistics[(int)STATISTICS_TYPE.PLAYING_TIME] > 2*60*60)
			obtainAchievement(ACHIVMENT_TYPE.Play24_7);
	}
	
	/* 【切换车时】*/
	public static void onSwitchCar()
	{
		obtainAchievement(ACHIVMENT_TYPE.ForaChange);
	}
	
	/* 【购买车时】*/
	public static void onBuyCar(int carType)
	{
		// Car types 1 to 6 map to the six purchase achievements; any other value grants none of
		// them.
		switch(carType)
		{
			case 1:
				obtainAchievement(ACHIVMENT_TYPE.BlueBird);
				break;
			case 2:
				obtainAchievement(ACHIVMENT_TYPE.SnowWhite);
				break;
			case 3:
				obtainAchievement(ACHIVMENT_TYPE.RoseFlame);
				break;
			case 4:
				obtainAchievement(ACHIVMENT_TYPE.SilverStar);
				break;
			case 5:
				obtainAchievement(ACHIVMENT_TYPE.HotSand);
				break;
			case 6:
				obtainAchievement(ACHIVMENT_TYPE.DarkKnight);
				break;
		}
		// Ownership is judged by the six purchase achievements. BigGarage therefore appears only
		// after all six have been granted by this hook.
		if(GameData.achivements[(int)ACHIVMENT_TYPE.DarkKnight] &&
			GameData.achivements[(int)ACHIVMENT_TYPE.HotSand] &&
			GameData.achivements[(int)ACHIVMENT_TYPE.SilverStar] &&
			GameData.achivements[(int)ACHIVMENT_TYPE.RoseFlame] &&
			GameData.achivements[(int)ACHIVMENT_TYPE.SnowWhite] &&
			GameData.achivements[(int)ACHIVMENT_TYPE.BlueBird])
			obtainAchievement(ACHIVMENT_TYPE.BigGarage);
	}
	
	/* 【获取金币时】*/
	public static void onGetGoldUpdate()
	{
		oneGameGoldCount ++;
		// Because the test is >=, the achievement fires on the 100th coin of a single run; the
		// counter restarts at onGameStart.
		if(oneGameGoldCount >= 100)
			obtainAchievement(ACHIVMENT_TYPE.MoneyMoney);
	}
	
	/* 【保有金币更新时】 */
	public static void onSaveGoldUpdate()
	{
		// The comparison is strict, so holding exactly 5,000 or 100,000 coins does not qualify.
		if(GameData.goldAmounts>5000)
			obtainAchievement(ACHIVMENT_TYPE.BuildWealth);
		if(GameData.goldAmounts>100000)
			obtainAchievement(ACHIVMENT_TYPE.SuperSaving);
	}
	
	/* 【使用过金币时】 */
	public static void onUseGold(int count)
	{
		// USE_GOLD is a lifetime total and must already include this spend when the hook is
		// called. Reaching exactly 5,000 counts.
		if(GameData.statistics[(int)STATISTICS_TYPE.USE_GOLD]>=5000)
			obtainAchievement(ACHIVMENT_TYPE.Chipin);
		if(GameData.statistics[(int)STATISTICS_TYPE.USE_GOLD]>=100000)
			obtainAchievement(ACHIVMENT_TYPE.Spender);
	}
	
}
