/// <summary>
/// Game events. Each hands on to StatisticsSystem first where it has that handler, so the
/// counters are updated before AchievementsSystem checks them.
/// </summary>
public class EventManager
{
	public static void onGameStart()
	{
		AchievementsSystem.onGameStart();
	}

	public static void onGameOver()
	{
		AchievementsSystem.onGameOver();
	}

	public static void onRecoverEnter()
	{
		AchievementsSystem.onRecoverEnter();
	}

	public static void onExitTunnel()
	{
		AchievementsSystem.onExitTunnel();
	}

	/// <summary>
	/// GameProp.startProp calls this before it applies the prop, both for an item taken from the
	/// pack and for the road's magnet pickup, so a magnet picked up on the road counts as a use of
	/// the Magnet item too.
	/// </summary>
	public static void onUseItem(GameProp.Type itemType)
	{
		StatisticsSystem.onUseItem(itemType);
		AchievementsSystem.onUseItem(itemType);
	}

	/// <summary>
	/// GameProp.startProp raises this for Life right after onUseItem(Life), so the item-use
	/// handlers have already run when this one does.
	/// </summary>
	public static void onRecoverLife()
	{
		AchievementsSystem.onRecoverLife();
	}

	public static void onGoldMagnet()
	{
		// Magnet.Update calls this only after startProp(Magnet), so by now onUseItem(Magnet) has
		// been handled and the magnet's timer is already running.
		AchievementsSystem.onGoldMagnet();
	}

	public static void onPassCar()
	{
		AchievementsSystem.onPassCar();
	}

	public static void onCollideSide()
	{
		AchievementsSystem.onCollideSide();
	}

	public static void onCollideRoadBlock()
	{
		AchievementsSystem.onCollideRoadBlock();
	}

	public static void onHideEnter()
	{
		AchievementsSystem.onHideEnter();
	}

	public static void onHideExit()
	{
		AchievementsSystem.onHideExit();
	}

	public static void onSlowDownUpdate()
	{
		AchievementsSystem.onSlowDownUpdate();
	}

	public static void onSpeedUpUpdate(float deltaTime)
	{
		AchievementsSystem.onSpeedUpUpdate(deltaTime);
	}

	public static void onEnterAccelerateRoad()
	{
		AchievementsSystem.onEnterAccelerateRoad();
	}

	public static void onEnterDecelerateRoad()
	{
		AchievementsSystem.onEnterDecelerateRoad();
	}

	public static void onScoreUpdate(float currentScore)
	{
		AchievementsSystem.onScoreUpdate(currentScore);
	}

	public static void onDistanceUpdate(float deltaDistance)
	{
		StatisticsSystem.onDistanceUpdate(deltaDistance);
		AchievementsSystem.onDistanceUpdate(deltaDistance);
	}

	public static void onPlayTimeUpdate(float deltaTime)
	{
		StatisticsSystem.onPlayTimeUpdate(deltaTime);
		AchievementsSystem.onPlayTimeUpdate(deltaTime);
	}

	public static void onSwitchCar()
	{
		AchievementsSystem.onSwitchCar();
	}

	public static void onBuyCar(int carType)
	{
		AchievementsSystem.onBuyCar(carType);
	}

	public static void onGetGoldUpdate()
	{
		// GoldCreater calls this once for each coin collected, after GameData.goldAmounts has been
		// raised, so the handler reads the new total; with the magnet on, several coins can arrive
		// in one frame, each with its own call.
		AchievementsSystem.onGetGoldUpdate();
	}

	public static void onSaveGoldUpdate()
	{
		AchievementsSystem.onSaveGoldUpdate();
	}

	public static void onUseGold(int count)
	{
		StatisticsSystem.onUseGold(count);
		AchievementsSystem.onUseGold(count);
	}
}
