/// <summary>
/// Order of AchievementsSystem.achievementsContents; GameData.achivements uses the same index.
/// </summary>
public enum ACHIVMENT_TYPE
{
	VeryFirst,
	SecondSight,
	JazzItUp,
	SafetyFirst,
	NoRisk,
	SeeIt,
	WorldHD,
	HolyLight,
	MagnetWorks,
	MoneyMoney,
	DamnIt,
	RoadSide,
	IntheWay,
	GotYou,
	KickAss,
	SpeedDevil,
	OhWind,
	NoSpeeding,
	DriverNovice,
	DriverPro,
	DriverMaster,
	JoyRide,
	DriveSafely,
	DriveTired,
	HittheRoad,
	Ohboy,
	KickBack,
	Play24_7,
	ForaChange,
	DarkKnight,
	HotSand,
	SilverStar,
	RoseFlame,
	SnowWhite,
	BlueBird,
	BigGarage,
	BuildWealth,
	SuperSaving,
	Chipin,
	Spender
}

/// <summary>
/// StatisticsSystem's slots in GameData.statistics.
/// </summary>
public enum STATISTICS_TYPE
{
	DRIVING_DISTANCE,
	PLAYING_TIME,
	USE_SHIELD,
	USE_FOGLAMP,
	USE_GOLD
}

public enum BW_INFO_TYPE
{
	BW_INFO,
	BW_INFO_PRINTER,
	BW_INFO_CAMERA
}
