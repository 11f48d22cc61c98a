/*
 * Holds the player's persistent data in static fields: the version, five play statistics, forty
 * achievement flags, a ten-entry high-score table with the car used for each entry, option
 * toggles, gold, item counts, the selected car, seven car locks and two one-time flags. Each read
 * method loads its field from the prefs store, falling back to a default when the key is absent.
 * The save and set methods write field values to their keys. Booleans are stored as 1 or 0, and
 * array values under a name prefix plus the index. The store is flushed only by saveData,
 * saveAllData, clearData, resetOptions and the two set…ToFalse methods.
 */
using UnityEngine;

public class GameData
{
    /// <summary>
    /// Absent on a fresh install, where it reads as CURRENT_VERSION; saveAllData always writes the
    /// current value.
    /// </summary>
    public static int version;
    public const string VERSION_NAME = "version";
    public const int CURRENT_VERSION = 4;



    /// <summary>
    /// Held as floats but read and written through int keys, so fractions do not survive a save:
    /// 12.7 is stored and read back as 12.
    /// </summary>
    public static float[] statistics = new float[STATISTICS_TYPE_COUNT];
    public const string STATISTICS_NAME = "statistics_";
    public const int STATISTICS_DEFAULT_VALUE = 0;
    /// <summary>
    /// Returned by the single-index read for an index at or past the count.
    /// </summary>
    public const int STATISTICS_NULL_VALUE = -1;
    public const int STATISTICS_TYPE_COUNT = 5;

    // 0     totalDistance(km)
    // 1     totalTime(sec)
    // 2     crashTime
    // 3     jumpHeight
    // 4     jumpLongest



    public static bool[] achivements = new bool[ACHIVEMENT_TYPE_COUNT];
    public const string ACHIVEMENT_NAME = "achivments_";
    public const int ACHIVEMENT_DEFAULT_VALUE = 0;
    public const bool ACHIVEMENT_NULL_VALUE = false;
    public const int ACHIVEMENT_TYPE_COUNT = 40;


    /// <summary>
    /// scores is kept in descending order with index 0 the best; carsScore runs in parallel and
    /// holds the currentCar value for each entry. Both read 0 by default, so an unfilled table is
    /// ten zero entries for car 0.
    /// </summary>
    public const int SCENE_SCORE_COUNT = 10;
    public const int SCENE_SCORE_DEFUALT_VALUE = 0;
    public static int[] scores = new int[SCENE_SCORE_COUNT];
    public static int[] carsScore = new int[SCENE_SCORE_COUNT];
    public const string SCENE_SCORE_NAME = "score_";


    public const string SCENE_SCORE_CAR_NAME = "score_car_";
    public const int SCENE_SCORE_CAR_DEFUALT_VALUE = 0;


    /// <summary>
    /// The option flags default to 1, so on a fresh install sound, music, novice control and right
    /// hand are all on.
    /// </summary>
    public static bool isSounding = true;
    public const string SOUND_NAME = "game_sound";
    public const int SOUND_DEFAULT_VALUE = 1;

    public static bool isMusicing = true;
    public const string MUSIC_NAME = "game_music";
    public const int MUSIC_DEFAULT_VALUE = 1;

    public static bool isControlNovice = true;
    public const string CONTROL_NAME = "game_control";
    public const int CONTROL_DEFAULT_VALUE = 1;

    //--left hand state
    public static bool isRightHand = true;
    public const string HAND_NAME = "game_hand";
    public const int HAND_DEFAULT_VALUE = 1;

    public static bool isFirstStartGame = true;
    public const string FIRST_START_GAME = "first_in_game";
    public const int FIRST_START_GAME_DEFAULT_VALUE = 1;


    public static int goldAmounts;
    public const string GOLD_AMOUNTS_NAME = "gold_amounts";
    public const int GOLD_AMOUNTS_DEFAULT_VALUE = 0;



    public static int[] ownedItems = new int[ITEM_TYPE_COUNT];
    public const string ITEM_NAME = "item_";
    public const int ITEM_DEFAULT_VALUE = 0;
    public const int ITEM_TYPE_COUNT = 4;


    public static int currentCar;
    public const string CURRENT_CAR_NAME = "current_car";
    public const int CURRENT_CAR_DEFAULT_VALUE = 0;


    public static bool[] carLocks = new bool[CAR_COUNT];
    public const string CAR_LOCK_NAME = "car_lock_";
    /// <summary>
    /// A value of 1 means locked, so every car starts locked; init then unlocks car 0.
    /// </summary>
    public const int CAR_LOCK_DEFAULT_VALUE = 1;
    public const int CAR_COUNT = 7;


    public static bool isFirstShowFog = true;
    public const string FIRST_SHOW_FOG="first_show_fog";
    public const int FIRST_SHOW_FOG_DEFAULT_VALUE = 1;

    public static void init()
    {
        readVersion();
        readStatistics();
        readAchivement();
        readScores();
        readMusic();
        readSound();
        readControl();
        readHand();
        readFirstInGame();

        readGoldAmounts();
        readOwnedItems();
        readCurrentCar();

        readCarLocks();
        readFirsShowFog();

        // This runs on every init, including the one after clearData, so car 0 is unlocked even in
        // a wiped store; the write is left for a later Flush.
        unlockCar(0);
    }

    public static void saveData()
    {
        PreviewLabs.PlayerPrefs.Flush();
    }

    /// <summary>
    /// Writes the version, statistics, achievements, scores, gold, items, current car and car
    /// locks, then flushes; the option flags and the one-time flags are not part of it and rely on
    /// their own saves.
    /// </summary>
    public static void saveAllData()
    {
        saveVersion(GameData.CURRENT_VERSION);
        saveStatistics();
        saveAchivements();
        saveScores();
        saveGoldAmounts(goldAmounts);
        saveOwnedItems(ownedItems);
        saveCurrentCar(currentCar);
        saveCarLocks();
        PreviewLabs.PlayerPrefs.Flush();
    }

    public static void clearData()
    {
        // Wipes every key, then writes back the in-memory options so they survive the reset and
        // restores the first-start flag. After flushing it re-reads everything through init, so
        // the remaining fields fall back to their defaults.
        PreviewLabs.PlayerPrefs.DeleteAll();

        //重新保存所有选项
        saveMusic(isMusicing);
        saveSound(isSounding);
        saveControl(isControlNovice);
        saveHand(isRightHand);

        //设置isFirstInGame
        isFirstStartGame = true;
        PreviewLabs.PlayerPrefs.SetInt(FIRST_START_GAME, 1);


        PreviewLabs.PlayerPrefs.Flush();

        init();
    }

    /// <summary>
    /// Writes 1 for all four options, flushes, then re-reads them so the static flags match the
    /// store.
    /// </summary>
    public static void resetOptions()
    {
        PreviewLabs.PlayerPrefs.SetInt(SOUND_NAME, 1);
        PreviewLabs.PlayerPrefs.SetInt(MUSIC_NAME, 1);
        PreviewLabs.PlayerPrefs.SetInt(CONTROL_NAME, 1);
        PreviewLabs.PlayerPrefs.SetInt(HAND_NAME, 1);

        PreviewLabs.PlayerPrefs.Flush();

        readMusic();
        readSound();
        readControl();
        readHand();
    }

    public static int readVersion()
    {
        return version = PreviewLabs.PlayerPrefs.GetInt(VERSION_NAME, GameData.CURRENT_VERSION);
    }

    public static void saveVersion(int newVersion)
    {
        version = newVersion;
        PreviewLabs.PlayerPrefs.SetInt(VERSION_NAME, version);
    }

    public static float[] readStatistics()
    {
        for (int i = 0; i < STATISTICS_TYPE_COUNT; i++)
        {
            statistics[i] = PreviewLabs.PlayerPrefs.GetInt(STATISTICS_NAME + i, STATISTICS_DEFAULT_VALUE);
        }
        return statistics;
    }

    public static float readStatistics(int index)
    {
        // An index at or past the count returns STATISTICS_NULL_VALUE and leaves the array alone.
        if (index < STATISTICS_TYPE_COUNT)
        {
            return statistics[index] = PreviewLabs.PlayerPrefs.GetInt(STATISTICS_NAME + index, STATISTICS_DEFAULT_VALUE);
        }
        return STATISTICS_NULL_VALUE;
    }

    /// <summary>
    /// Updates one slot and its key without flushing; the fraction is dropped in the store.
    /// </summary>
    public static void setStatistics(int index, float newStatistics)
    {
        statistics[index] = newStatistics;
        saveStatistics(index);
    }

    public static bool saveStatistics()
    {
        for (int i = 0; i < STATISTICS_TYPE_COUNT; i++)
        {
            PreviewLabs.PlayerPrefs.SetInt(STATISTICS_NAME + i, (int)statistics[i]);
        }
        return true;
    }

    public static bool saveStatistics(int index)
    {
        PreviewLabs.PlayerPrefs.SetInt(STATISTICS_NAME + index, (int)statistics[index]);
        return true;
    }

    public static bool[] readAchivement()
    {
        for (int i = 0; i < ACHIVEMENT_TYPE_COUNT; i++)
        {
            // Only a stored 1 reads as true; any other number is false.
            achivements[i] = PreviewLabs.PlayerPrefs.GetInt(ACHIVEMENT_NAME + i, ACHIVEMENT_DEFAULT_VALUE) == 1 ? true : false;
        }
        return achivements;
    }

    public static bool readAchivement(int index)
    {
        if (index < ACHIVEMENT_TYPE_COUNT)
        {
            return achivements[index] = PreviewLabs.PlayerPrefs.GetInt(ACHIVEMENT_NAME + index, ACHIVEMENT_DEFAULT_VALUE) == 1 ? true : false;
        }
        return ACHIVEMENT_NULL_VALUE;
    }

    public static void obtainAchievement(int index)
    {
        achivements[index] = true;
        saveAchivement(index);
    }

    public static bool saveAchivements()
    {
        for (int i = 0; i < ACHIVEMENT_TYPE_COUNT; i++)
        {
            PreviewLabs.PlayerPrefs.SetInt(ACHIVEMENT_NAME + i, achivements[i] ? 1 : 0);
        }

        return true;
    }

    public static bool saveAchivement(int index)
    {
        // An out-of-range index writes nothing and returns false.
        if (index < ACHIVEMENT_TYPE_COUNT)
        {
            PreviewLabs.PlayerPrefs.SetInt(ACHIVEMENT_NAME + index, achivements[index] ? 1 : 0);
            return true;
        }
        return false;
    }

    public static int[] readScores()
    {
        for (int i = 0; i < SCENE_SCORE_COUNT; i++)
        {
            scores[i] = PreviewLabs.PlayerPrefs.GetInt(SCENE_SCORE_NAME + i, SCENE_SCORE_DEFUALT_VALUE);
        }

        for (int i = 0; i < SCENE_SCORE_COUNT; i++)
        {
            carsScore[i] = PreviewLabs.PlayerPrefs.GetInt(SCENE_SCORE_CAR_NAME + i, SCENE_SCORE_CAR_DEFUALT_VALUE);
        }

        return scores;
    }

    /// <summary>
    /// The table is sorted best first, so slot 0 holds the top score.
    /// </summary>
    public static int getTopScore()
    {
        return scores[0];
    }

    /// <summary>
    /// 插入一个分数。若该分数够大，则返回true，否则返回false。
    /// </summary>
    /// <param name="score"></param>
    /// <returns></returns>
    public static bool insertScore(int score)
    {
        int i;
        // Walks up from the last slot, moving each entry lower than score down one place (the last
        // slot's entry is dropped), until it finds an entry at least equal to score. Score goes
        // just below that entry, so a tie ranks after the older entry. Example: [50,40,30,0…] with
        // 35 stops at 40 (i = 1) and yields [50,40,35,30,0…]. A score no higher than slot 9 stops
        // at i = 9 and returns false.
        for (i = (SCENE_SCORE_COUNT - 1); i >= 0; i--)
        {
            if (scores[i] >= score)
            {
                break;
            }

            if (i != (SCENE_SCORE_COUNT - 1))
            {
                scores[i + 1] = scores[i];
                carsScore[i + 1] = carsScore[i];
            }
        }

        if (i < (SCENE_SCORE_COUNT - 1))
        {
            scores[i + 1] = score;
            carsScore[i + 1] = currentCar;
            return true;
        }
        return false;
    }

    /// <summary>
    /// 替换一个分数。若该分数够大，则返回true，否则返回false
    /// </summary>
    /// <param name="newScore"></param>
    /// <param name="oldScore"></param>
    /// <returns></returns>
    public static bool replaceScore(int newScore, int oldScore)
    {
        int i = 0;
        bool isReplace = false;

        for (i = (SCENE_SCORE_COUNT - 1); i >= 0; i--)
        {
            if (!isReplace)
            {
                // scores[9] does not change during this phase, so this test only acts on the first
                // pass. An old score below the tenth never entered the table, and i++ with
                // continue restarts the loop at slot 9 in the second phase, which then runs as a
                // plain insert.
                if (scores[9] > oldScore)
                {
                    isReplace = true;
                    i++;
                    continue;
                }

                // The old entry is identified by score and current car, searching from the bottom,
                // so the lowest matching entry is the one replaced. The second phase then starts
                // one slot above it and shifts entries lower than the new score down into the
                // freed slot. Example: [50,40,30,20,…] with car c at 20, replacing 20 by 45,
                // yields [50,45,40,30,…].
                if (scores[i] == oldScore && carsScore[i] == currentCar)
                {
                    isReplace = true;
                }
            }
            else
            {

                // Entries only move downward into the freed slot, so the new score lands at or
                // above the old entry's position.
                if (scores[i] >= newScore)
                {
                    break;
                }

                if (i != (SCENE_SCORE_COUNT - 1))
                {
                    scores[i + 1] = scores[i];
                    carsScore[i + 1] = carsScore[i];
                }
            }
        }
        // An old score that neither beat the tenth nor stands in the table (a tie with another
        // car's tenth) did not enter it: the new score goes in as insertScore places it.
        if (!isReplace)
        {
            return insertScore(newScore);
        }
        if (i < (SCENE_SCORE_COUNT - 1))
        {
            scores[i + 1] = newScore;
            carsScore[i + 1] = currentCar;
            return true;
        }
        return false;
    }


    /// <summary>
    /// Stages both arrays without flushing.
    /// </summary>
    public static void saveScores()
    {
        for (int i = 0; i < SCENE_SCORE_COUNT; i++)
        {
            PreviewLabs.PlayerPrefs.SetInt(SCENE_SCORE_NAME + i, scores[i]);
        }
        for (int i = 0; i < SCENE_SCORE_COUNT; i++)
        {
            PreviewLabs.PlayerPrefs.SetInt(SCENE_SCORE_CAR_NAME + i, carsScore[i]);
        }
    }

    public static bool readSound()
    {
        return isSounding = (PreviewLabs.PlayerPrefs.GetInt(SOUND_NAME, SOUND_DEFAULT_VALUE) == 1 ? true : false);
    }

    public static bool saveSound(bool newSound)
    {
        isSounding = newSound;
        PreviewLabs.PlayerPrefs.SetInt(SOUND_NAME, isSounding ? 1 : 0);
        return isSounding;
    }

    public static bool readMusic()
    {
        return isMusicing = (PreviewLabs.PlayerPrefs.GetInt(MUSIC_NAME, MUSIC_DEFAULT_VALUE) == 1 ? true : false);
    }

    public static bool saveMusic(bool newMusic)
    {
        isMusicing = newMusic;
        PreviewLabs.PlayerPrefs.SetInt(MUSIC_NAME, isMusicing ? 1 : 0);
        return isMusicing;
    }

    public static bool readControl()
    {
        return isControlNovice = (PreviewLabs.PlayerPrefs.GetInt(CONTROL_NAME, CONTROL_DEFAULT_VALUE) == 1 ? true : false);
    }

    public static bool saveControl(bool newControl)
    {
        isControlNovice = newControl;
        PreviewLabs.PlayerPrefs.SetInt(CONTROL_NAME, isControlNovice ? 1 : 0);
        return isControlNovice;
    }

    public static bool readHand()
    {
        return isRightHand = (PreviewLabs.PlayerPrefs.GetInt(HAND_NAME, HAND_DEFAULT_VALUE) == 1 ? true : false);
    }

    public static bool saveHand(bool newHand)
    {
        isRightHand = newHand;
        PreviewLabs.PlayerPrefs.SetInt(HAND_NAME, isRightHand ? 1 : 0);
        return isRightHand;
    }

    public static bool readFirstInGame()
    {
        return isFirstStartGame = (PreviewLabs.PlayerPrefs.GetInt(FIRST_START_GAME, FIRST_START_GAME_DEFAULT_VALUE) == 1 ? true : false);
    }

    /// <summary>
    /// Unlike most setters, this method and setFirsShowFogToFalse flush at once instead of waiting
    /// for saveAllData.
    /// </summary>
    public static void setFirstInGameToFalse()
    {
        isFirstStartGame = false;
        PreviewLabs.PlayerPrefs.SetInt(FIRST_START_GAME, 0);
        PreviewLabs.PlayerPrefs.Flush();
    }

    public static int readGoldAmounts()
    {
        return goldAmounts = PreviewLabs.PlayerPrefs.GetInt(GOLD_AMOUNTS_NAME, GOLD_AMOUNTS_DEFAULT_VALUE);
    }

    public static int saveGoldAmounts(int newAmounts)
    {
        goldAmounts = newAmounts;
        PreviewLabs.PlayerPrefs.SetInt(GOLD_AMOUNTS_NAME, goldAmounts);
        return goldAmounts;
    }


    public static int[] readOwnedItems()
    {
        for (int i = 0; i < ITEM_TYPE_COUNT; i++)
        {
            ownedItems[i] = PreviewLabs.PlayerPrefs.GetInt(ITEM_NAME + i, ITEM_DEFAULT_VALUE);
        }
        return ownedItems;
    }

    /// <summary>
    /// Stores the caller's array itself as ownedItems, so later changes to that array change
    /// ownedItems too; it must hold at least ITEM_TYPE_COUNT entries.
    /// </summary>
    public static int[] saveOwnedItems(int[] newItems)
    {
        ownedItems = newItems;
        for (int i = 0; i < ITEM_TYPE_COUNT; i++)
        {
            PreviewLabs.PlayerPrefs.SetInt(ITEM_NAME + i, ownedItems[i]);
        }
        return ownedItems;
    }

    public static int readCurrentCar()
    {
        return currentCar = PreviewLabs.PlayerPrefs.GetInt(CURRENT_CAR_NAME, CURRENT_CAR_DEFAULT_VALUE);
    }

    public static int saveCurrentCar(int newCar)
    {
        currentCar = newCar;
        PreviewLabs.PlayerPrefs.SetInt(CURRENT_CAR_NAME, currentCar);
        return currentCar;
    }

    public static bool[] readCarLocks()
    {
        for (int i = 0; i < CAR_COUNT; i++)
        {
            carLocks[i] = (PreviewLabs.PlayerPrefs.GetInt(CAR_LOCK_NAME + i, CAR_LOCK_DEFAULT_VALUE)) == 1 ? true : false;
        }
        return carLocks;
    }

    /// <summary>
    /// Writes 0, the unlocked value, to that car's key without flushing.
    /// </summary>
    public static void unlockCar(int index)
    {
        carLocks[index] = false;
        PreviewLabs.PlayerPrefs.SetInt(CAR_LOCK_NAME + index, carLocks[index] ? 1 : 0);
    }

    public static void saveCarLocks()
    {
        for (int i = 0; i < CAR_COUNT; i++)
        {
            PreviewLabs.PlayerPrefs.SetInt(CAR_LOCK_NAME + i, carLocks[i] ? 1 : 0);
        }
    }

    public static bool readFirsShowFog()
    {
        return isFirstShowFog = PreviewLabs.PlayerPrefs.GetInt(FIRST_SHOW_FOG, FIRST_SHOW_FOG_DEFAULT_VALUE) == 1 ? true : false;
    }

    public static void setFirsShowFogToFalse()
    {
        isFirstShowFog = false;
        PreviewLabs.PlayerPrefs.SetInt(FIRST_SHOW_FOG, 0);
        PreviewLabs.PlayerPrefs.Flush();
    }
}
