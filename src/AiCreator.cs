using UnityEngine;
using System;

/// <summary>
/// Plain object owned by AiController; init must run before updateCreateAis because it builds the
/// distance ranges.
/// </summary>
public class AiCreator
{
    /// <summary>
    /// Indexed by the car's type; getSpeed returns 0 for a type past the end.
    /// </summary>
    public static float[] aiSpeeds = { 35, 38, 32 };

    //steering probability
    public static float debugSteeringP = 0.2f;

    //limit lane
    public static int limitLane = -1;


    public static float minCreateDistance = 30;
    public static float maxCreateDistance = 80;

    //first ai run length
    public static float startPosition = 15;

    //first ai create gap
    public  static float startLength = 100;

    //birth line
    public const float birthLine = 50;

    //death line
    public const float deathLine = 80;

    /// <summary>
    /// Matches the seven entries of each per-difficulty table; diffcultyIndex stays in 0..6.
    /// </summary>
    private const int diffcultyCount = 7;

    private const float maxTimeToCreate = 7f;

    private AiController aiCtrl;
    private GameObject[] templateAis;


    /// <summary>
    /// Distance the player still has to gain on the last wave before the next one spawns.
    /// </summary>
    private float distanceToNextWave;
    //create distance range of each diffculty
    private Pair[] createDistanceRanges;

    /// <summary>
    /// Speed of the fastest car in the last wave; only the player's speed above it counts toward
    /// the next spawn.
    /// </summary>
    private float lastAiSpeed;

    private int diffcultyIndex;

    /// <summary>
    /// Chance that a spawned car steers, by difficulty; at level 0 no car steers.
    /// </summary>
    private float[] steeringProbability = { 0, 0.05f, 0.15f, 0.3f, 0.45f, 0.6f, 0.6f };

    /// <summary>
    /// A roll of 0..99 below the One value spawns a single car, below the Two value a pair, and
    /// otherwise a triple. Level 0 gives 90% single and 10% pair; level 3 gives 60%, 30% and 10%.
    /// </summary>
    private int[] createAmountsThreshold_One = { 90, 75, 60, 60, 50, 50, 50 };
    private int[] createAmountsThreshold_Two = { 100, 100, 100, 90, 80, 75, 75};

    /// <summary>
    /// When set, single cars never steer; pairs and triples still can.
    /// </summary>
    public static bool isTwoLanes;

    //create the new ai as soon as possible
    float timeToNextWave;
    #region create parameters
    private Ai tmpCar;

    //the type of create ai
    private int createType;

    private const int type_Null = 0;
    private const int type_Create_One = 1;
    private const int type_Create_Two = 2;
    private const int type_Create_Three = 3;
    #endregion

    public void init(GameObject[] _templateAis, AiController _aiCtrl)
    {
        aiCtrl = _aiCtrl;
        templateAis = _templateAis;


        createDistanceRanges = new Pair[diffcultyCount];
        createDistanceRanges[0] = new Pair(60,90);
        createDistanceRanges[1] = new Pair(50,80);
        createDistanceRanges[2] = new Pair(45,75);
        createDistanceRanges[3] = new Pair(40,60);
        createDistanceRanges[4] = new Pair(35,55);
        createDistanceRanges[5] = new Pair(30,50);
        createDistanceRanges[6] = new Pair(25,45);

        // AiController.Start calls reset right after this, which sets the value back to 0, so the
        // first wave spawns on the first Play update.
        distanceToNextWave = getCreateDistance();

    }

    public void reset()
    {
        distanceToNextWave = 0;
        lastAiSpeed = 0;
        diffcultyIndex = 0;
        // The lane limit is static and outlives a scene load, where RoadEx.hide on the new scene's
        // extras does nothing: a zone or block still out when the last run ended must not limit this one.
        limitLane = -1;
        isTwoLanes = false;
    }

    //call this method in update frequency
    //location: 33,50 - 42,50 - 51,50
    //@return: the created Ais.
    /// <summary>
    /// the method to create Ais.
    /// </summary>
    /// <returns> all created ais</returns>
    public Ai[] updateCreateAis()
    {
        // Closing distance this frame; e.g. player 40 against a wave at 35 over 0.02 s takes 0.1
        // off. When the player is slower the value grows, and only the timer spawns.
        distanceToNextWave -= (CarController.carSpeed - lastAiSpeed) * MySmoothDeltaTime.deltaTime;

        timeToNextWave -= Time.deltaTime;
        //first to create the ai
        if (distanceToNextWave < 0 || timeToNextWave < 0)
        {
            distanceToNextWave = getCreateDistance();
            // A wave is forced at least every 7 seconds, even if the player never closes the
            // distance.
            timeToNextWave = maxTimeToCreate;
            Ai[] ret = null;
            // With a limited lane only single cars spawn, and those avoid that lane.
            if(limitLane == -1)
            {
                int createRoll = UnityEngine.Random.Range(0, 100);
                if(createRoll < getCreateThreshold_One())
                {
                    ret = createOne();
                }
                else if(createRoll < getCreateThreshold_Two())
                {
                    // A pair never follows a pair and a triple never follows a triple; the repeat
                    // becomes a single.
                    if (createType != type_Create_Two)
                    {
                        ret = createTwo(true);
                    }
                    else
                    {
                        ret = createOne();
                    }
                }
                else
                {
                    if (createType != type_Create_Three)
                    {
                        ret = createThree();
                    }
                    else
                    {
                        ret = createOne();
                    }
                }
            }
            else
            {
                ret = createOne();
            }

            if(ret != null)
            {
                for (int i = 0; i < ret.Length; i++)
                {
                    // Every car, pooled or new, is reset before the controller adds it.
                    ret[i].reset();
                }
            }
            return ret;
        }

        
        return null;
    }

    #region create different style ais

    private Ai createAiObject(int aiStyle)
    {
        // Styles outside the pool's range always get null here, so they are always instantiated.
        Ai ai = aiCtrl.aiStorage.getAi(aiStyle);
        if (ai == null)
        {
            GameObject newBody = GameObject.Instantiate(templateAis[aiStyle]) as GameObject;
            ai = newBody.GetComponent<Ai>();

            return ai;
        }
        else
        {
            return ai;
        }
    }

    //create one ai
    //@return: Ai
    private Ai[] createOne()
    {
        createType = type_Create_One;
        int createCount = 1;

        //return value
        Ai[] ret = new Ai[createCount];

        //Ai style
        int aiStyle = UnityEngine.Random.Range(0, templateAis.Length);
        
        Ai firstAi = createAiObject(aiStyle);
        firstAi.aiStyle = aiStyle;
        firstAi.transform.parent = aiCtrl.transform;


        //lane type
        int aiLaneType = UnityEngine.Random.Range(0, 3);
        // Adding 1 or 2 modulo 3 always moves off the limited lane; e.g. limitLane 1 becomes 2 or
        // 0.
        if (limitLane == aiLaneType)
            aiLaneType = (aiLaneType + UnityEngine.Random.Range(1, 3)) % 3;
        firstAi.transform.position = new Vector3(Lane.convertToXpos(aiLaneType), 0, birthLine);

        firstAi.laneType = aiLaneType;

        //ai speed
        firstAi.aiSpeed = getSpeed((int)firstAi.type);

        //show Ai steering
        if (isTwoLanes)
        {
            firstAi.steeringType = Ai.SteeringType.Null;
        }
        else
        {
            firstAi.steeringType = getSteeringType();
        }

        //record ail speed
        lastAiSpeed = firstAi.aiSpeed;

        //record tmp car
        tmpCar = firstAi;

        //fill return value
        ret[0] = firstAi;

        return ret;
    }

    private Ai[] createTwo(bool isCreateTwoLine)
    {
        createType = type_Create_Two;
        int createCount = 2;



        //return value
        Ai[] ret = new Ai[createCount];

        //laneType
        int _laneType = -1;

        //styleIndex
        int _styleIndex = -1;

        for (int i = 0; i < createCount; i++)
        {
            int aiStyle = 0;
            if (_styleIndex == -1)
            {
                aiStyle = UnityEngine.Random.Range(0, templateAis.Length);
            }
            else
            {
                // Range(s+1, s+len) excludes its top, so after modulo the style always differs
                // from the previous one; e.g. length 4 and s 2 gives 3, 0 or 1.
                aiStyle = (UnityEngine.Random.Range(_styleIndex + 1, _styleIndex + templateAis.Length)) % templateAis.Length;
            }

            //remember last ai style
            _styleIndex = aiStyle;

            Ai firstAi = createAiObject(aiStyle);
            firstAi.aiStyle = aiStyle;
            firstAi.transform.parent = aiCtrl.transform;


            //lane type
            int aiLaneType;
            //shoud choose two lanes
            if (isCreateTwoLine)
            {
                // The second car may land in the first car's lane, and is then placed 8..14 ahead
                // instead of 0..14.
                aiLaneType = UnityEngine.Random.Range(0, 3);
            }
            else
            {
                // Always a different lane from the previous car.
                aiLaneType = (UnityEngine.Random.Range(_laneType + 1, _laneType + 3)) % 3;
            }

            //firstOne and secondOne run together(first)
            if (i == 0)
            {
                firstAi.transform.position = new Vector3(Lane.convertToXpos(aiLaneType), 0, birthLine);
            }
            //secondOne and one run together
            else if(aiLaneType == _laneType)
            {
                firstAi.transform.position = new Vector3(Lane.convertToXpos(aiLaneType), 0, birthLine + UnityEngine.Random.Range(8, 15));
            }
            //one in two lanes
            else if (isCreateTwoLine)
            {
                firstAi.transform.position = new Vector3(Lane.convertToXpos(aiLaneType), 0, birthLine + UnityEngine.Random.Range(0,15));
            }
            else
            {
                firstAi.transform.position = new Vector3(Lane.convertToXpos(aiLaneType), 0, birthLine + UnityEngine.Random.Range(0, 6));
            }



            firstAi.laneType = aiLaneType;

            //ai speed
            firstAi.aiSpeed = getSpeed((int)firstAi.type);

            //show Ai steering
            firstAi.steeringType = getSteeringType();

            // lastAiSpeed ends as the fastest speed in the wave, so the next wave spawns only once
            // the player gains on that car.
            if (i == 0)
            {
                //remember the first ai speed
                lastAiSpeed = firstAi.aiSpeed;

                //record tmp car
                tmpCar = firstAi;
            }
            else
            {
                //find the fastest ai
                if (lastAiSpeed < firstAi.aiSpeed)
                {
                    lastAiSpeed = firstAi.aiSpeed;

                    //record tmp car
                    tmpCar = firstAi;
                }
            }


            //fill return value
            ret[i] = firstAi;

            //remember last lane
            _laneType = aiLaneType;
        }


        return ret;
    }

    //create three ai(in each lane one ai)
    private Ai[] createThree()
    {
        createType = type_Create_Three;
        int createCount = 3;

        //return value
        Ai[] ret = new Ai[createCount];

        int _laneType = -1;

        int _styleIndex = -1;
        for (int i = 0; i < createCount; i++)
        {
            int aiStyle = 0;
            if(_styleIndex == -1)
            {
                aiStyle = UnityEngine.Random.Range(0, templateAis.Length);
            }
            else
            {
                aiStyle = (UnityEngine.Random.Range(_styleIndex + 1, _styleIndex + templateAis.Length)) % templateAis.Length;
            }

                //remember last ai style
                _styleIndex = aiStyle;

            Ai firstAi = createAiObject(aiStyle);
            firstAi.aiStyle = aiStyle;
            firstAi.transform.parent = aiCtrl.transform;


            //lane type
            int aiLaneType;
            if(i == 0)
            {
                aiLaneType = UnityEngine.Random.Range(0, 3);
            }
            else if(i == 1)
            {
                // The second car shares the first car's lane, 8..14 ahead, and the third takes one
                // of the other two lanes, so a triple fills two lanes, not three.
                aiLaneType = _laneType;
            }
            else
            {
                aiLaneType = (UnityEngine.Random.Range(_laneType+1, _laneType + 3)) % 3;
            }

            //firstOne and secondOne run together(first)
            if (i == 0)
            {
                firstAi.transform.position = new Vector3(Lane.convertToXpos(aiLaneType), 0, birthLine);
            }
            //secondOne and one run together
            else if (i == 1)
            {
                firstAi.transform.position = new Vector3(Lane.convertToXpos(aiLaneType), 0, birthLine + UnityEngine.Random.Range(8, 15));
            }
            //three individual ais
            else 
            {
                firstAi.transform.position = new Vector3(Lane.convertToXpos(aiLaneType), 0, birthLine + UnityEngine.Random.Range(0, 15));
            }


            firstAi.laneType = aiLaneType;

            //ai speed
            firstAi.aiSpeed = getSpeed((int)firstAi.type);

            //show Ai steering
            firstAi.steeringType = getSteeringType();

            if (i == 0)
            {
                //remember the first ai speed
                lastAiSpeed = firstAi.aiSpeed;

                //record tmp car
                tmpCar = firstAi;
            }
            else
            {
                //find the fastest ai
                if (lastAiSpeed < firstAi.aiSpeed)
                {
                    lastAiSpeed = firstAi.aiSpeed;

                    //record tmp car
                    tmpCar = firstAi;
                }
            }


            //fill return value
            ret[i] = firstAi;

            //remember last lane
            _laneType = aiLaneType;
        }


        return ret;
    }
    #endregion

    //change diffculty according to switch road
    public void onSwitchRoad()
    {
        //diffculty
        if (diffcultyIndex < 6)
        {
            // Difficulty stops at index 6, the last table entry; startLength keeps falling by 10
            // per switch with no floor, and reset does not restore it.
            diffcultyIndex++;
        }
        startLength -= 10;

        startPosition += 5;
    }

    #region diffculty 
    //@return: get a distance to create ais
    private float getCreateDistance()
    {
        // A float range with both ends included, e.g. 60..90 at level 0 and 25..45 at level 6.
        return UnityEngine.Random.Range(createDistanceRanges[diffcultyIndex].first, createDistanceRanges[diffcultyIndex].second);
    }

    private int getCreateThreshold_One()
    {
        return createAmountsThreshold_One[diffcultyIndex];
    }

    private int getCreateThreshold_Two()
    {
        return createAmountsThreshold_Two[diffcultyIndex];
    }

    //@return: getSpeed 
    private float getSpeed(int aiTypeIndex)
    {
        if (aiTypeIndex + 1 > aiSpeeds.Length)
            return 0;
        return aiSpeeds[aiTypeIndex];
    }

    //@return: get a SteeringType
    private Ai.SteeringType getSteeringType()
    {
        // After this roll, Left, Right and Intelligence are equally likely.
        if(!MathUtil.isProbabilityTrue(steeringProbability[diffcultyIndex]))
        {
            return Ai.SteeringType.Null;
        }

        int type = UnityEngine.Random.Range(0, 3);


        Ai.SteeringType steeringType;
        if (type == 0)
        {
            steeringType = Ai.SteeringType.Left;
        }
        else if(type == 1)
        {
            steeringType = Ai.SteeringType.Right;
        }
        else
        {
        steeringType = Ai.SteeringType.Intelligence;
        }

        return steeringType;
    }
    #endregion
}
