/*
 * Adds gameplay events to GameData.statistics, indexed by STATISTICS_TYPE values. Distance and
 * play time are added as deltas, item and gold use as counts.
 */
using System;

public class StatisticsSystem
{
    public static void onDistanceUpdate(float deltaDistance)
    {
        GameData.statistics[(int)STATISTICS_TYPE.DRIVING_DISTANCE] += deltaDistance;
    }

    public static void onPlayTimeUpdate(float deltaTime)
    {
        GameData.statistics[(int)STATISTICS_TYPE.PLAYING_TIME] += deltaTime;
    }

    /// <summary>
    /// Only Hide and SlowDown are counted, as USE_SHIELD and USE_FOGLAMP; other item types add
    /// nothing.
    /// </summary>
    public static void onUseItem(GameProp.Type itemType)
    {
        if (itemType == GameProp.Type.Hide)
        {
            GameData.statistics[(int)STATISTICS_TYPE.USE_SHIELD] += 1f;
        }
        else if (itemType == GameProp.Type.SlowDown)
        {
            GameData.statistics[(int)STATISTICS_TYPE.USE_FOGLAMP] += 1f;
        }
    }

    public static void onUseGold(int count)
    {
        GameData.statistics[(int)STATISTICS_TYPE.USE_GOLD] += count;
    }
}
