/*
 * Keeps the list of live AI cars and, during play outside a tunnel, asks AiCreator each frame for
 * a new wave and appends it. It also scans for close cars spread across all three lanes and forces
 * one of them to slow down. Pass-car effects are pooled per lane. onPassCar takes one from the
 * pool or instantiates it, parents it here and queues it, and Update returns finished ones to the
 * pool. destroyAllAis sweeps every child of this object, so both cars and unfinished effects are
 * cleared on reset or recovery.
 */
using UnityEngine;
using System.Collections.Generic;

public class AiController : MonoBehaviour {

    private const int PassCarBonusTypeCount = 3;

    public GameController gameCtrl;
    //the storage of aiobject
    public AiStorage aiStorage;

    //package the ais when call them to be created
    public AiCreator aiCreator = new AiCreator();

    //the parent of unused pass car bonus objects
    public GameObject passCarBonusStorageOject;

    //the templates to create ai
    public GameObject[] templateAis;
    //the particle when pass a car
    public GameObject[] passCarBonusTemplate;

    //the ai that be created from storage
    public List<Ai> createdAis = new List<Ai>();

    //pass cars effects that are playing
    private List<GameObject> passCarBonusQueue = new List<GameObject>();

    /// <summary>
    /// One pool per lane, created in Awake. Effects are taken out by the lane they were requested
    /// for, but putBackPassCarBonus files them by their x position.
    /// </summary>
    private List<GameObject>[] bonusStorage = new List<GameObject>[PassCarBonusTypeCount];

    public static AiController instance;

    void Awake()
    {
        // Set in Awake, so the static reference exists before any Start runs.
        instance = this;
        for (int i = 0; i < PassCarBonusTypeCount; i++)
        {
            bonusStorage[i] = new List<GameObject>();
        }
    }

    void Start()
    {
        // Cars on the AI layer pass through each other; onCrashEnter turns this off and
        // onCrashExit turns it back on.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("AI"), LayerMask.NameToLayer("AI"));
        // Must come before reset, which calls aiCreator.reset on the creator that init has just
        // set up.
        aiCreator.init(templateAis, this);
        reset();
    }

    void Update()
    {
        if (GameState.state == GameState.State.UI)
            return;

        if (GameState.state == GameState.State.Play)
        {
            if (!RoadController.isInTunnel)
            {
                Ai[] ret;
                // Returns null when no wave is due. No waves are created while in a tunnel, but
                // the lane check below still runs.
                if ((ret = aiCreator.updateCreateAis()) != null)
                {
                    addAis(ret);
                }
            }
            checkCanAcross();
        }

        //pass cars particle update
        
        for (int i = 0; i < passCarBonusQueue.Count; i++)
        {
            // Only the head is inspected. The first effect still animating stops the sweep, so
            // effects are released in the order they started.
            if (passCarBonusQueue[0].animation.isPlaying)
                break;

            //normally there is only zero index element in queue
            destroyBonus(passCarBonusQueue[0]);
            passCarBonusQueue.RemoveAt(0);
        }
    }

    public bool isCanCreateBlock()
    {
        // Returns false if any pair of cars is strictly within 15 units along z. For example, cars
        // at z 50 and 62 fail because 35 < 62 < 65. With fewer than two cars the loops never run
        // and the result is true.
        int inBlockDistance = 15;
        for (int i = 0; i < createdAis.Count - 1; i++)
        {
            Ai current = createdAis[i];
            for (int j = i + 1; j < createdAis.Count; j++)
            {
                Ai another = createdAis[j];
                if (another.transform.position.z < current.transform.position.z + inBlockDistance)
                {
                    if (another.transform.position.z > current.transform.position.z - inBlockDistance)
                    {
                        return false;
                    }
                }
            }
        }

        return true;
    }

    public void checkCanAcross()
    {
        // A trio needs one car in each of the three lanes, so fewer than three cars can never
        // match.
        if (createdAis.Count < 3)
            return;

        Ai _0Ai = null;
        Ai _1Ai = null;
        Ai _2Ai = null;

        // Finds the first chain of a lane-0 car, a lane-1 car within a gap of 10 of it, and a
        // lane-2 car within 10 of that lane-1 car. Cars already forced to slow are skipped. At
        // most one car is slowed per call. The lane-2 car is compared only with the lane-1 car.
        bool isEnough = false;
        #region analyze
        //traversal the first ai
        for (int i = 0; i < createdAis.Count; i++)
        {
            if (isEnough)
                break;

            if (checkAiIsInLane(createdAis[i], 0) && !createdAis[i].hasForceSlow)
                _0Ai = createdAis[i];
            else
                _0Ai = null;
            if (_0Ai)
            {
                //traversal the second ai
                for (int j = 0; j < createdAis.Count; j++)
                {
                    if (isEnough)
                        break;

                    if (checkAiIsInLane(createdAis[j], 1) && !isBeyondAcrossDistance(_0Ai, createdAis[j]) && !createdAis[j].hasForceSlow)
                        _1Ai = createdAis[j];
                    else
                        _1Ai = null;

                    if (_1Ai)
                    {
                        //traversal the third ai
                        for (int k = 0; k < createdAis.Count; k++)
                        {
                            if (checkAiIsInLane(createdAis[k],2) && !isBeyondAcrossDistance(_1Ai,createdAis[k]) && !createdAis[k].hasForceSlow)
                            {
                                _2Ai = createdAis[k];
                                //select a force slower
                                selectToForceSlow(_0Ai, _1Ai, _2Ai).forceSlow();
                                // Stops the middle and outer loops as well, so only this one car
                                // is slowed this frame.
                                isEnough = true;
                                break;
                            }
                        }
                    }
                }
            }
        }
        #endregion
    }

    bool checkAiIsInLane(Ai ai, int lane)
    {
        // When a steering helper is attached, its lane wins over the car's own laneType.
        if (ai.aiSteeringHelper != null)
        {
            if (ai.aiSteeringHelper.laneType == lane)
                return true;
        }
        else
        {
            if (ai.laneType == lane)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Measures the gap between the front car's rear (z minus half its length) and the rear car's
    /// nose (z plus half its length). For example, z 60 and 45 with length 4 each gives 58 - 47 =
    /// 11, which is beyond 10, so the result is true.
    /// </summary>
    bool isBeyondAcrossDistance(Ai ai1, Ai ai2)
    {
        float distance = 10;
        //the ai1 is foward
        if (ai1.transform.position.z > ai2.transform.position.z)
        {
            if (ai1.transform.position.z - ai1.aiLength * 0.5 - (ai2.transform.position.z + ai2.aiLength * 0.5f)
                > distance)
                return true;
            else
                return false;
        }
        else if (ai1.transform.position.z <= ai2.transform.position.z)
        {
            if (ai2.transform.position.z - ai2.aiLength * 0.5 - (ai1.transform.position.z + ai1.aiLength * 0.5f)
                > distance)
                return true;
            else
                return false;
        }

        // Reached only if a z is NaN, because the two branches otherwise cover every ordering.
        return false;
    }

    Ai selectToForceSlow(Ai ai1, Ai ai2, Ai ai3)
    {
        // Of the two cars outside the player's lane, the one further back (smaller z) is returned.
        // For example, with the player in lane 1, ai1 at z 55 and ai3 at z 60 gives ai1. Any other
        // lane value returns ai3.
        int playerLane = Lane.inLane(CarController.instance.currentCar.transform.position.x);
        
        switch (playerLane)
        {
            case 0:
                if (ai2.transform.position.z < ai3.transform.position.z)
                    return ai2;
                else
                    return ai3;
            case 1:
                if (ai1.transform.position.z < ai3.transform.position.z)
                    return ai1;
                else
                    return ai3;
            case 2:
                if (ai1.transform.position.z < ai2.transform.position.z)
                    return ai1;
                else
                    return ai2;
            default:
                return ai3;
        }
    }

    #region pass car bonus

    private GameObject getPassCarBonus(int laneType)
    {
        // Null for a lane outside 0..2 or an empty pool. The caller then instantiates a new
        // effect.
        if (laneType >= PassCarBonusTypeCount || laneType < 0)
            return null;

        
        List<GameObject> objects = bonusStorage[laneType];
        if (objects.Count == 0)
            return null;

        GameObject ret = objects[0];
        objects.RemoveAt(0);

        return ret;
    }

    private void putBackPassCarBonus(GameObject oj)
    {
        if (oj == null)
            return;

        int passcarBonusIndex = 0;
        // Filed by where the effect now sits, using x thresholds 0.22 and 0.43, not by the lane it
        // was taken for.
        if (oj.transform.position.x < 0.22f)
            passcarBonusIndex = 0;
        else if (oj.transform.position.x < 0.43f)
            passcarBonusIndex = 1;
        else
            passcarBonusIndex = 2;

        List<GameObject> objects = bonusStorage[passcarBonusIndex];

        objects.Add(oj);
    }

    private void destroyBonus(GameObject oj)
    {
        // Deactivated and reparented before pooling, so a later destroyAllAis does not meet it
        // again as a child of this controller.
        oj.SetActive(false);
        // Parked under the storage object so destroyAllAis no longer meets it as a child of this
        // controller.
        oj.transform.parent = passCarBonusStorageOject.transform;
        putBackPassCarBonus(oj);
    }

    //player passed a car
    public void onPassCar(int laneType)
    {
        GameObject oj = getPassCarBonus(laneType);
        if (oj == null)
        {
            // Pool empty, so a fresh copy of the template for this lane is made.
            oj = Instantiate(passCarBonusTemplate[laneType]) as GameObject;
        }

        // It is parented to this controller below, so destroyAllAis sweeps it up if a reset comes
        // before it finishes.
        oj.SetActive(true);
        //add to queue
        passCarBonusQueue.Add(oj);

        //play the animation
        oj.animation.Play();

        //fix the transform
        oj.transform.parent = transform;
    }

    #endregion

    public void addAis(Ai[] ais)
    {
        // A null batch is ignored; entries inside the array are added unchecked.
        if (ais == null)
            return;

        for (int i = 0; i < ais.Length; i++)
        {
            createdAis.Add(ais[i]);
        }
    }

    public void addAi(Ai ai)
    {
        createdAis.Add(ai);
    }

    public void removeAi(Ai ai)
    {
        createdAis.Remove(ai);
    }

    public void onSwitchRoad()
    {
        aiCreator.onSwitchRoad();
    }

    //destroy All Ais in the world
    void destroyAllAis()
    {
        // Children are copied to an array first because destroyBonus reparents them, which would
        // shift child indices during a loop over the live transform.
        GameObject[] objects = new GameObject[gameObject.transform.GetChildCount()];
        for (int i = 0; i < objects.Length; i++)
        {
            objects[i] = gameObject.transform.GetChild(i).gameObject;
        }

        for (int i = 0; i < objects.Length; i++)
        {
            GameObject oj = objects[i];
            Ai ai = oj.GetComponent<Ai>();
            if (ai != null)
            {
                ai.destroy();
            }
            else
            {
                // Any child without an Ai is treated as a pass-car effect and pooled.
                destroyBonus(oj);
            }
        }

        // Every queued effect was a child and has just been pooled, so the queue would otherwise
        // hold stale entries.
        passCarBonusQueue.Clear();
    }

    public void reset()
    {
        // Clears the world first, then resets the creator's distance, speed, difficulty and lane
        // limits for a fresh run.
        destroyAllAis();
        aiCreator.reset();
    }

    public void onTunnelEnter()
    {
        // Walked from the end so the loop stays valid if destroy removes the car from createdAis.
        // A car is destroyed once its z passes 42 plus its length, for example 47 for a length of
        // 5.
        for (int i = createdAis.Count - 1; i >= 0 ; i--)
        {
            if (createdAis[i].transform.position.z > 42 + createdAis[i].aiLength)
            {
                createdAis[i].destroy();
            }
        }
    }

    #region ice road block
    //when car stay at iceRoadBlock, refresh status of Ai
    public void onRoadBlockEnter()
    {
        // Forwarded to each car so it can adjust its state while the player is on the block.
        for (int i = 0; i < createdAis.Count; i++)
        {
            createdAis[i].onRoadBlockEnter();
        }
    }

    //when car exit  iceRoadBlock,recover the status of Ai
    public void onRoadBlockExit()
    {
        for (int i = 0; i < createdAis.Count; i++)
        {
            createdAis[i].onRoadBlockExit();
        }
    }
    #endregion

    #region state interface

    public void init()
    {

    }

    public void play()
    {
        // Starting play and retrying both clear all cars and effects and restart wave creation.
        reset();
    }

    public void pause()
    {

    }

    public void resume()
    {

    }

    public void retry()
    {
        reset();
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
        // Passing false turns AI-to-AI collisions back on for the crash.
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("AI"), LayerMask.NameToLayer("AI"),false);
    }

    public void onRecoverEnter()
    {
        // Recovery removes all cars and effects but, unlike reset, leaves the creator's difficulty
        // and timers as they are.
        destroyAllAis();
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
        Physics.IgnoreLayerCollision(LayerMask.NameToLayer("AI"), LayerMask.NameToLayer("AI"));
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
    #endregion
}
