/*
 * Obstacle segment that closes either the left or the right lane with a front block and a row of
 * side boxes of random count. Start pools the boxes and hides the segment. show passes RoadEx's
 * one-segment guard, then sizes the segment, sets AiCreator's lane limit and two-lane flag, spawns
 * a warning and notifies the AiController. Update scrolls it toward the car until it has passed,
 * and hide undoes those settings.
 */
using System;
using UnityEngine;

public class RoadBlock : RoadEx
{
    private const float frontLenth = 13f;

    private const float oneSideBoxLength = 3.5f;

    private const int maxSideBoxCount = 20;

    private const int minSideBoxCount = 5;

    public AiController aiCtrl;

    public GameObject[] blockList;

    public GameObject[] blockFrontList;

    public GameObject[] blockSidesList;

    public GameObject[] boxTemlateList;

    public GameObject[] sideColliderList;

    private int blockIndex;

    private int sideBoxCount = 10;

    private float sidesLenth;

    private float[] blockOffsets_X = new float[]
    {
        -2.3f,
        2.3f
    };

    private GameObject[] sideBoxes_L;

    private GameObject[] sideBoxes_R;

    public GameObject warningObject_L;

    public GameObject warningObject_R;

    private GameObject warningObjectHandle;

    private void Start()
    {
        // Each side gets maxSideBoxCount boxes spaced oneSideBoxLength apart, from local z 3.5 to
        // 70, all inactive. show later activates only the first sideBoxCount boxes of one side.
        this.sideBoxes_L = new GameObject[maxSideBoxCount];
        for (int i = 0; i < maxSideBoxCount; i++)
        {
            GameObject box = UnityEngine.Object.Instantiate(this.boxTemlateList[0]) as GameObject;
            box.transform.parent = this.blockSidesList[0].transform;
            box.transform.localPosition = new Vector3(0f, 0f, oneSideBoxLength * (i + 1f));
            box.SetActiveRecursively(false);
            this.sideBoxes_L[i] = box;
        }
        this.sideBoxes_R = new GameObject[maxSideBoxCount];
        for (int i = 0; i < maxSideBoxCount; i++)
        {
            GameObject box = UnityEngine.Object.Instantiate(this.boxTemlateList[1]) as GameObject;
            box.transform.parent = this.blockSidesList[1].transform;
            box.transform.localPosition = new Vector3(0f, 0f, oneSideBoxLength * (i + 1f));
            box.SetActiveRecursively(false);
            this.sideBoxes_R[i] = box;
        }
        // Deactivating the whole segment after pooling keeps it hidden until RoadController calls
        // show.
        base.gameObject.SetActiveRecursively(false);
    }

    private void Update()
    {
        if (GameState.state == GameState.State.UI)
        {
            return;
        }
        // Scrolling here is skipped when GameController.isUseFixedUpdate is set or the game is
        // paused. Otherwise the segment moves toward negative z by carSpeed times the smoothed
        // frame time.
        if (!GameController.isUseFixedUpdate && GameState.state != GameState.State.Pause)
        {
            base.transform.position += new Vector3(0f, 0f, -CarController.carSpeed * MySmoothDeltaTime.deltaTime);
        }
        // The position is the segment's centre, so adding half the length gives its far end. The
        // segment hides only once that end drops below -10.
        if (base.transform.position.z + 0.5f * this.length < RoadController.bottom)
        {
            this.hide();
        }
    }

    public override bool show(Vector3 startPos)
    {
        if (!base.show(startPos))
        {
            return false;
        }
        // Range(0, 2) yields 0 or 1. A 0 blocks the Left lane; a 1 would be Middle and is moved to
        // Right, so the middle lane is never blocked. blockIndex keeps the 0 or 1 to pick the
        // block, collider and box set.
        this.laneType = this.blockIndex = UnityEngine.Random.Range(0, 2);
        if (this.laneType == Lane.Middle)
        {
            this.laneType = Lane.Right;
        }
        AiCreator.limitLane = this.laneType;
        AiCreator.isTwoLanes = true;
        // Box counts run from 5 to 20. With 10 boxes the sides span 35 and the segment 48, so its
        // centre goes 24 past startPos.z and its near end sits at startPos.z.
        this.sideBoxCount = UnityEngine.Random.Range(minSideBoxCount, maxSideBoxCount + 1);
        this.sidesLenth = this.sideBoxCount * oneSideBoxLength;
        this.length = frontLenth + this.sidesLenth;
        base.transform.position = new Vector3(0f, 0f, startPos.z + 0.5f * this.length);
        this.correctBlockAxis(frontLenth, this.sidesLenth, this.blockIndex);
        this.correctSideCollider(this.sideColliderList[this.blockIndex], this.sidesLenth);
        this.hideOther(this.blockIndex);
        if (this.blockIndex == 0)
        {
            this.hideOtherBoxes(this.sideBoxes_L, this.sideBoxCount);
        }
        else
        {
            this.hideOtherBoxes(this.sideBoxes_R, this.sideBoxCount);
        }
        if (this.laneType == Lane.Left)
        {
            this.warningObjectHandle = UnityEngine.Object.Instantiate(this.warningObject_L) as GameObject;
            this.warningObjectHandle.animation.Play();
        }
        else
        {
            this.warningObjectHandle = UnityEngine.Object.Instantiate(this.warningObject_R) as GameObject;
            this.warningObjectHandle.animation.Play();
        }
        this.aiCtrl.onRoadBlockEnter();
        return true;
    }

    public override bool hide()
    {
        if (!base.hide())
        {
            return false;
        }
        // base.hide has already reset AiCreator.limitLane. This clears the two-lane flag, notifies
        // the AI and destroys any warning still alive.
        AiCreator.isTwoLanes = false;
        this.aiCtrl.onRoadBlockExit();
        if (this.warningObjectHandle)
        {
            UnityEngine.Object.Destroy(this.warningObjectHandle);
        }
        return true;
    }

    /// <summary>
    /// Moves the chosen block back by half the difference between side and front lengths. With 35
    /// of sides and 13 of front it sits at local z -11, at x -2.3 or 2.3 for its side.
    /// </summary>
    private void correctBlockAxis(float frontLength, float sidesLength, int index)
    {
        float backOffset = (sidesLength - frontLength) / 2f;
        this.blockList[index].transform.localPosition = new Vector3(this.blockOffsets_X[index], 0f, -backOffset);
    }

    /// <summary>
    /// Centres the side collider at half the side length and sets its z scale to that length,
    /// keeping its x and y position and scale.
    /// </summary>
    private void correctSideCollider(GameObject sideCollider, float _sideLength)
    {
        Vector3 localPosition = sideCollider.transform.localPosition;
        Vector3 localScale = sideCollider.transform.localScale;
        sideCollider.transform.localPosition = new Vector3(localPosition.x, localPosition.y, _sideLength / 2f);
        sideCollider.transform.localScale = new Vector3(localScale.x, localScale.y, _sideLength);
    }

    private void hideOther(int index)
    {
        for (int i = 0; i < this.blockList.Length; i++)
        {
            if (index == i)
            {
                this.blockList[i].SetActiveRecursively(true);
            }
            else
            {
                this.blockList[i].SetActiveRecursively(false);
            }
        }
    }

    /// <summary>
    /// Activates the first showCount boxes and deactivates the rest. A showCount of 20 or more
    /// shows the whole pool.
    /// </summary>
    private void hideOtherBoxes(GameObject[] boxes, int showCount)
    {
        for (int i = 0; i < boxes.Length; i++)
        {
            if (i < showCount)
            {
                boxes[i].SetActiveRecursively(true);
            }
            else
            {
                boxes[i].SetActiveRecursively(false);
            }
        }
    }
}
