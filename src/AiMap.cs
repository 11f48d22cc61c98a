using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Slot grid of 5 depth rows by 3 lanes; the first index runs over column and the second over row,
/// which is the lane.
/// </summary>
public class AiMap{

    /// <summary>
    /// Initializes a new instance of the <see cref="AiMap"/> class.
    /// </summary>
    //position line  2 ---  1 --- 0
    //ail   row 2,1,0
    //lane column 2-0,1,0
    //map:
    /*
     *     2-0 1-0 0-0
     *     2-1 1-1 0-1
     *     2-2 1-2 0-2
     */
    public AiMap()
    {
    }

    /// <summary>
    /// Separate from AiCreator.limitLane; a lane index 0..2 excludes that lane, and -1 excludes
    /// none.
    /// </summary>
    public static int limitLane = -1;

    public const int column = 5;
    public const int row = 3;
    public static bool isTwoLanes;

    //make sure that each ai has unique target
    private bool[,] mapFlag = new bool[column, row];

    /// <summary>
    /// The map.
    /// </summary>
    static Vector3[,] map = new Vector3[column,row];

    /// <summary>
    /// The state of steering:true means can steering,false means can't.
    /// </summary>
    private bool[] steeringFlag = new bool[column];

    /// <summary>
    /// refresh the map's position
    /// </summary>
    /// <param name='aiPartLength'>
    /// Ai part length.
    /// </param>
    public static void refreshMap(float aiPartLength)
    {

        // map is static and shared by all instances; until this runs, every position is the zero
        // vector.
        float leftLane = Lane.convertToXpos(0);
        float midLane = Lane.convertToXpos(1);
        float rightLane = Lane.convertToXpos(2);
        for (int i = 0; i < column; i++)
        {
            float intervel = aiPartLength / 5;
            // Rows are spaced a fifth of aiPartLength apart around 0; e.g. 50 gives z 20, 10, 0,
            // -10, -20 for rows 0..4.
            float zAxis = intervel * (2 - i);
            map[i,0] = new Vector3(leftLane,0,zAxis);
            map[i,1]= new Vector3(midLane,0,zAxis);
            map[i,2]= new Vector3(rightLane,0,zAxis);
        }
    }

    /// <summary>
    /// Gets the position by index.
    /// </summary>
    /// <returns>
    /// The position by index.
    /// </returns>
    /// <param name='index'>
    /// Index.
    /// </param>
    public Vector3 getPosByIndex(Pair index)
    {
        //make sure that each ai has unique target
        mapFlag[index.first, index.second] = true;

        // Marks the slot as taken so no later steer can target it.
        return map[index.first, index.second];
    }

    /// <summary>
    /// Resets the data.
    /// Clean the state Array.
    /// </summary>
    public void resetData()
    {
        // Clears all slot flags and lets every row steer again.
        for (int i = 0; i < column; i++)
        {
            for (int j = 0; j < row; j++)
            {
                mapFlag[i, j] = false;
            }
        }

        //set all steering state true
        for (int i = 0; i < column;i++)
        {
            steeringFlag[i] = true;
        }
    }

    /// <summary>
    /// Determines whether this indexs can work.
    /// </summary>
    /// <returns>
    /// <c>true</c> if this instance is indexs can work the specified indexs; otherwise, <c>false</c>.
    /// </returns>
    public bool isIndexsCanWork(Pair[] indexs)
    {
        //reset
        for (int i = 0; i < column; i++)
        {
            // Flags are rebuilt from indexs alone; duplicate entries mark the same slot once.
            for (int j = 0; j < row; j++)
            {
                mapFlag[i, j] = false;
            }
        }


        //set
        for (int i = 0; i < indexs.Length; i++)
        {
            mapFlag[indexs[i].first,indexs[i].second] = true;
        }

        //if exist command which in the limited lane, don't work
        for (int i = 0; i < indexs.Length; i++)
        {
            // A limited-lane rejection leaves the new flags set.
            if(indexs[i].second == limitLane)
            {
                Debug.Log("the lane is limited!");
                return false;
            }
        }

        //check the validation of map
        if (isInRow(mapFlag, 3))
        {
            // Reached when some row has all three lanes taken, which would leave no gap to pass.
            Debug.Log("can't work!");
            for (int i = 0; i < indexs.Length; i++)
            {
                Debug.Log("pair:(" + indexs[i].first + "," + indexs[i].second + ")");
            }
            return false;
        }

        // With two lanes, two cars in one row already close the road.
        if(isTwoLanes && isInRow(mapFlag,2))
        {
            Debug.Log("can't work! there are two lanes!");
            return false;
        }

        Debug.Log("can work!");
        return true;
    }

    /// <summary>
    /// Determines whether this instance is rule for index the specified index and steeringType.
    /// </summary>
    /// <returns>
    /// <c>true</c> if this instance is rule for index the specified index and steeringType; otherwise, <c>false</c>.
    /// </returns>
    /// <param name='index'>
    /// If set to <c>true</c> index.
    /// </param>
    /// <param name='steeringType'>
    /// If set to <c>true</c> steering type.
    /// </param>
    public bool isCanSteering(Pair index, Ai.SteeringType steeringType)
    {
        // Steering off either edge of the road is refused.
        if (index.second == 0 && steeringType == Ai.SteeringType.Left)
            return false;
        if (index.second == 2 && steeringType == Ai.SteeringType.Right)
            return false;

        //set flag
        int originLane = index.second;
        // For Null or Intelligence the target is the car's own slot, so the call succeeds only if
        // that slot is unflagged.
        if (steeringType == Ai.SteeringType.Left)
        {
            index.second--;
        }
        else if (steeringType == Ai.SteeringType.Right)
        {
            index.second++;
        }

        //say no if the target can't be steered
        if (mapFlag[index.first, index.second])
            return false;

        // Checked after the occupancy test; on refusal no flag changes.
        if (index.second == limitLane)
            return false;
        //allow to steer,and refresh the state of roadMap
        mapFlag[index.first, index.second] = true;
        // On success the flag moves from the old lane to the new one.
        mapFlag[index.first, originLane] = false;


        return true;

    }

    //verify all the indexs are valid
    private bool isInRow(bool[,] flag, int amounts)
    {
        // True when any row has at least amounts flags; it logs on every call.
        int m = flag.GetLength(0);
        int n = flag.GetLength(1);

        Debug.Log("m:" + m + ", n:" + n);

        int rowCount = 0;
        for (int i = 0; i < m; i++)
        {
            rowCount = 0;
            for (int j = 0; j < n; j++)
            {
                if (flag[i, j])
                {
                    rowCount++;
                }
            }

            //command confict
            if (rowCount >= amounts)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Gets the random index.
    /// </summary>
    /// <returns>
    /// The random index.
    /// </returns>
    /// <param name='count'>
    /// Count.
    /// </param>
    public static Pair[] getRandomIndexs(ref int count)
    {
        // count is in and out: it shrinks to the number of entries made when the rows run out. The
        // result holds at most 10 entries, two per row.
        Pair[] indexs = new Pair[count];

        //used to store valid pairs
        List<Pair> pairStorage = new List<Pair>();

        //init
        for (int i = 0; i < column; i++)
        {
            // A second value of 3, equal to row, marks a row not yet used.
            pairStorage.Add(new Pair(i, row));
        }

        //create randpm indexs
        for (int i = 0; i < count; i++)
        {
            //no idle space
            if (pairStorage.Count == 0)
            {
                count = i;
                break;
            }

            //get one in allvalid pairs
            int _rowIndex = UnityEngine.Random.Range(0, pairStorage.Count);
            Pair _pair = pairStorage[_rowIndex];

            indexs[i].first = _pair.first;

            //first layer 
            if (_pair.second == row)
            {
                int colIndex = 0;
                //can create two line
                if (limitLane == -1)
                {
                    // The value 3 is folded into 1, so the middle lane comes up half the time and
                    // each side a quarter.
                    colIndex = UnityEngine.Random.Range(0, 4);

                    //not (3)
                    if (colIndex == 3)
                        colIndex = 1;

                    //direct assign
                    indexs[i].second = colIndex;

                    //if one line ,delete _pair
                    if (colIndex == 1)
                    {
                        // A middle car uses up the row; a side car leaves the row open only for
                        // the opposite side, so no row gets three cars or a side car beside the
                        // middle.
                        pairStorage.Remove(_pair);
                    }
                    else if (colIndex == 0) //assign left
                    {
                        pairStorage[_rowIndex] = new Pair(pairStorage[_rowIndex].first, 2);
                    }
                    else if (colIndex == 2)//assign right
                    {
                        pairStorage[_rowIndex] = new Pair(pairStorage[_rowIndex].first, 0);
                    }
                }
                else //can't create two line
                {
                    colIndex = UnityEngine.Random.Range(0, 4);

                    //valid when not limit lane
                    if (colIndex == limitLane)
                    {
                        // The folding keeps out the limited lane; e.g. limitLane 0 maps 0 to 1 and
                        // 3 to 2, so each allowed lane is equally likely.
                        colIndex = (limitLane + 1) % 3;
                    }
                    else if (colIndex == 3)
                    {
                        colIndex = (limitLane + 2) % 3;
                    }

                    //direct assign
                    indexs[i].second = colIndex;

                    //limitlane is center
                    if (limitLane != 1)//limit lane mid
                    {
                        // Only a limited middle lane lets a row take a second car, on the opposite
                        // side.
                        pairStorage.Remove(_pair);
                    }
                    else if (colIndex == 0) //assign left
                    {
                        pairStorage[_rowIndex] = new Pair(pairStorage[_rowIndex].first, 2);
                    }
                    else if (colIndex == 2)//assign right
                    {
                        pairStorage[_rowIndex] = new Pair(pairStorage[_rowIndex].first, 0);
                    }
                }
            }
            else if (_pair.second == 2)//next layer right
            {
                indexs[i].second = 2;

                //remove immediately
                pairStorage.Remove(_pair);
            }
            else if (_pair.second == 0)//next layer left
            {
                indexs[i].second = 0;

                //remove immediately
                pairStorage.Remove(_pair);
            }
        }

        // Trimmed to count so unfilled entries are not returned.
        Pair[] trueIndexs = new Pair[count];
        for (int i = 0; i < count; i++)
        {
            trueIndexs[i] = indexs[i];
        }

        for (int i = 0; i < count; i++)
        {
            Debug.Log("indexs_" + i + ":" + indexs[i].first + "," + indexs[i].second);
        }

        return trueIndexs;
    }

}
