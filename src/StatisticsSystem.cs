using System;

/// <summary>
/// Statistics slots: 0 distance, 1 play time, 2 Hide uses, 3 SlowDown uses, 4 gold spent. Other
/// item types are not counted.
/// </summary>
public class StatisticsSystem
{
    public static void onDistanceUpdate(float deltaDistance)
    {
        GameData.statistics[0] += deltaDistance;
    }

    public static void onPlayTimeUpdate(float deltaTime)
    {
        GameData.statistics[1] += deltaTime;
    }

    public static void onUseItem(GameProp.Type itemType)
    {
        if (itemType == GameProp.Type.Hide)
        {
            GameData.statistics[2] += 1f;
        }
        else if (itemType == GameProp.Type.SlowDown)
        {
            GameData.statistics[3] += 1f;
        }
    }

    public static void onUseGold(int count)
    {
        GameData.statistics[4] += (float)count;
    }
}
