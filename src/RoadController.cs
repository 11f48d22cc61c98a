/*
 * Drives the level cycle from the distance driven. Each level's road runs until a switch distance,
 * then a tunnel follows for 300 units, then the next road in a shuffled order takes over and
 * countLevel rises. The static distance, countLevel and isInTunnel are shared with other code.
 * LateUpdate also rolls fog from level 3 on, and at one third and two thirds of each level it
 * places gold and at most one RoadEx segment. reset, run by play and retry, must come first so
 * that currentRoad and roadOrders exist.
 */
using System;
using UnityEngine;

public class RoadController : MonoBehaviour
{
    public const float bottom = -10f;

    public const float top = 42f;

    private const float tunnelLength = 300f;

    private const float f = 100f;

    private const float roadExShowDistance = 200f;

    public static float roadExProbability = 0.5f;

    public static float fogProbability = 0.25f;

    public static int countLevel = 1;

    public GameController gameCtrl;

    public RoadEx[] roadexList;

    public Fog fog;

    public Magnet magnet;

    public GoldCreater goldCreater;

    private bool hasShowGold;

    private bool hasShowRoadEx;

    private float showGoldDistance;

    private float showRoadExDistance;

    private float fogRollTimeLeft;

    public static float distance;

    public GameObject[] roadObjects;

    private int currentRoadIndex;

    private Road currentRoad;

    private int[] roadOrders;

    public GameObject tunnelObject;

    private float tunnelMovedDistance;

    public static bool isInTunnel;

    private float goldProbability = 0.5f;

    private float magnetProbability = 0.4f;

    private float oneLevelDistance = 1000f;

    private float[] oneLevelDistanceList = new float[]
    {
        1000f,
        1500f,
        1500f,
        2000f
    };

    /// <summary>
    /// Set to the last instance woken, in Awake.
    /// </summary>
    public static RoadController instance = null;

    private void Awake()
    {
        RoadController.instance = this;
    }

    private void LateUpdate()
    {
        if (GameState.state == GameState.State.UI)
        {
            return;
        }
        // Distance stops growing during Tutorial, Crash and Recover, which pauses level timing.
        // The tunnel counter below keeps running on carSpeed in those states.
        if (GameState.state != GameState.State.Tutorial && GameState.state != GameState.State.Crash && GameState.state != GameState.State.Recover)
        {
            RoadController.distance += CarController.carSpeed * Time.deltaTime;
        }
        if (!RoadController.isInTunnel)
        {
            // At level 1, with 1000 per level, the switch comes at distance 1000. Entering the
            // tunnel sets isInTunnel, so this check waits until the tunnel is left.
            if (RoadController.distance > this.getSwitchDistance(RoadController.countLevel))
            {
                this.switchRoad(true);
                RoadController.isInTunnel = true;
            }
        }
        else
        {
            this.tunnelMovedDistance += CarController.carSpeed * Time.deltaTime;
            // The tunnel ends after 300 units of its own count. That count is reset to 0 for the
            // next tunnel before the road switches back.
            if (this.tunnelMovedDistance > tunnelLength)
            {
                this.tunnelMovedDistance = 0f;
                RoadController.isInTunnel = false;
                this.switchRoad(false);
            }
        }
        if (GameState.state == GameState.State.Play)
        {
            if (RoadController.countLevel >= 3)
            {
                // The timer counts down only in Play from level 3 on, starting at 10 after reset.
                // So the first roll comes after about 10 seconds of play at level 3, then once
                // every 30 seconds, and each roll shows fog with fogProbability.
                if (this.fogRollTimeLeft < 0f)
                {
                    this.fogRollTimeLeft = 30f;
                    if (MathUtil.isProbabilityTrue(RoadController.fogProbability))
                    {
                        this.fog.show();
                    }
                }
                else
                {
                    this.fogRollTimeLeft -= Time.deltaTime;
                }
            }
        }
        // hasShowGold makes this one roll per threshold. Inside a tunnel gold always comes, with a
        // second group 100 further on at 225. A magnet at 95 follows, with magnetProbability, only
        // when gold is placed.
        if (!this.hasShowGold && RoadController.distance > this.showGoldDistance)
        {
            this.hasShowGold = true;
            if (MathUtil.isProbabilityTrue(this.goldProbability) || RoadController.isInTunnel)
            {
                this.goldCreater.createGold(UnityEngine.Random.Range(0, 6), new Vector3(0f, 0f, 125f));
                if (RoadController.isInTunnel)
                {
                    this.goldCreater.createGold(UnityEngine.Random.Range(0, 6), new Vector3(0f, 0f, 225f));
                }
                if (MathUtil.isProbabilityTrue(this.magnetProbability))
                {
                    this.magnet.show(95f);
                }
            }
        }
        // One RoadEx roll per level, at showRoadExDistance, placed at z 200. If another RoadEx is
        // still shown, show returns false and nothing appears.
        if (!this.hasShowRoadEx && RoadController.distance > this.showRoadExDistance)
        {
            this.hasShowRoadEx = true;
            if (MathUtil.isProbabilityTrue(RoadController.roadExProbability))
            {
                int roadExIndex = UnityEngine.Random.Range(0, this.roadexList.Length);
                // Index 2 is kept only if aiCtrl.isCanCreateBlock allows it; otherwise index 0 or
                // 1 is drawn instead.
                if (roadExIndex != 2 || this.gameCtrl.aiCtrl.isCanCreateBlock())
                {
                    this.roadexList[roadExIndex].show(new Vector3(0f, 0f, roadExShowDistance));
                }
                else
                {
                    roadExIndex = UnityEngine.Random.Range(0, 2);
                    this.roadexList[roadExIndex].show(new Vector3(0f, 0f, roadExShowDistance));
                }
            }
        }
    }

    /// <summary>
    /// Multiplies the current oneLevelDistance by the level and adds one tunnel per level passed.
    /// Level 2 at 1500 gives 2 × 1500 + 300 = 3300, and level 3 gives 3 × 1500 + 600 = 5100.
    /// </summary>
    private float getSwitchDistance(int level)
    {
        return level * this.oneLevelDistance + (level - 1) * tunnelLength;
    }

    private void switchRoad(bool isEnterTunnel)
    {
        if (isEnterTunnel)
        {
            // Entering: the tunnel starts where the current road's next part would go, and the old
            // road's tunnelDoor becomes the tunnel's entrance.
            Vector3 lastAndNextPartPos = this.currentRoad.getLastAndNextPartPos();
            this.currentRoad.hide();
            Road lastRoad = this.currentRoad;
            this.currentRoad = this.tunnelObject.GetComponent<Road>();
            this.currentRoad.transform.parent = base.transform;
            (this.currentRoad as Tunnel).show(lastAndNextPartPos, lastRoad.tunnelDoor);
            // Setting the gold threshold to the switch distance just passed makes gold fire on the
            // next LateUpdate, and isInTunnel guarantees it is placed there.
            this.showGoldDistance = this.getSwitchDistance(RoadController.countLevel);
            this.hasShowGold = false;
            this.gameCtrl.aiCtrl.onTunnelEnter();
        }
        else
        {
            Vector3 lastAndNextPartPos = this.currentRoad.getLastAndNextPartPos();
            this.currentRoad.hide();
            // Leaving: advance cyclically through roadOrders, so with 3 roads index 2 wraps to 0
            // and the same shuffled order repeats.
            this.currentRoadIndex = (this.currentRoadIndex + 1) % this.roadObjects.Length;
            this.currentRoad = this.roadObjects[this.roadOrders[this.currentRoadIndex]].GetComponent<Road>();
            this.currentRoad.transform.parent = base.transform;
            this.currentRoad.show(lastAndNextPartPos);
            float switchDistance = this.getSwitchDistance(RoadController.countLevel);
            // The next level's length is list[min(countLevel + 1, 4) - 1]. Going from level 1 to 2
            // takes 1500, and from level 3 on it takes 2000.
            this.oneLevelDistance = this.oneLevelDistanceList[((RoadController.countLevel + 1 <= this.oneLevelDistanceList.Length) ? (RoadController.countLevel + 1) : this.oneLevelDistanceList.Length) - 1];
            // Taken before the next level's length and countLevel++: where this tunnel began. For
            // level 1 to 2: gold at 1000 + 500 + 300 = 1800, extras at 1000 + 1000 + 300 = 2300.
            this.showGoldDistance = switchDistance + this.oneLevelDistance / 3f + tunnelLength;
            this.hasShowGold = false;
            this.showRoadExDistance = switchDistance + this.oneLevelDistance * 2f / 3f + tunnelLength;
            this.hasShowRoadEx = false;
            RoadController.countLevel++;
            this.gameCtrl.carCtrl.shiftUp();
            this.gameCtrl.aiCtrl.onSwitchRoad();
        }
    }

    private void hideOther(int index)
    {
        for (int i = 0; i < this.roadObjects.Length; i++)
        {
            if (i == index)
            {
                this.roadObjects[i].SetActiveRecursively(true);
            }
            else
            {
                this.roadObjects[i].SetActiveRecursively(false);
            }
        }
    }

    public void reset()
    {
        RoadController.distance = 0f;
        RoadController.countLevel = 1;
        this.oneLevelDistance = this.oneLevelDistanceList[0];
        this.currentRoadIndex = 0;
        // roadOrders comes from MathUtil.getRandomNums over 0 to roadObjects.Length and is read as
        // the order in which roads are visited.
        this.roadOrders = MathUtil.getRandomNums(0, this.roadObjects.Length, this.roadObjects.Length);
        // Only the first road in that order stays active; later roads become current through
        // switchRoad.
        this.hideOther(this.roadOrders[this.currentRoadIndex]);
        this.currentRoad = this.roadObjects[this.roadOrders[this.currentRoadIndex]].GetComponent<Road>();
        this.currentRoad.transform.parent = base.transform;
        this.currentRoad.show(Vector3.zero);
        for (int i = 0; i < this.roadexList.Length; i++)
        {
            this.roadexList[i].hide();
        }
        // First-level thresholds: gold at 1000 / 3 ≈ 333, and the RoadEx roll at about 667.
        this.showGoldDistance = this.oneLevelDistance / 3f;
        this.showRoadExDistance = this.oneLevelDistance * 2f / 3f;
        this.fogRollTimeLeft = 10f;
        this.hasShowGold = false;
        this.hasShowRoadEx = false;
        this.fog.forceHide();
        this.magnet.hide();
        this.goldCreater.destroyAllGolds();
        this.tunnelMovedDistance = 0f;
        RoadController.isInTunnel = false;
        // The tunnel stays inactive until switchRoad shows it.
        this.tunnelObject.SetActiveRecursively(false);
    }

    public void init()
    {
    }

    public void play()
    {
        this.reset();
    }

    public void pause()
    {
    }

    public void resume()
    {
    }

    public void retry()
    {
        this.reset();
    }

    public void backToMenu()
    {
    }

    public void gameOver()
    {
    }

    public void onUIEnter()
    {
    }

    public void onPrepareEnter()
    {
    }

    public void onPlayEnter()
    {
    }

    public void onCrashEnter()
    {
    }

    public void onRecoverEnter()
    {
    }

    public void onOverEnter()
    {
    }

    public void onPauseEnter()
    {
    }

    public void onUIExit()
    {
    }

    public void onPrepareExit()
    {
    }

    public void onPlayExit()
    {
    }

    public void onCrashExit()
    {
    }

    public void onRecoverExit()
    {
    }

    public void onOverExit()
    {
    }

    public void onPauseExit()
    {
    }
}
