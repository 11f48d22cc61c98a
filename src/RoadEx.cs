/*
 * Base for road segments. A static currentRoadEx lets at most one segment be shown at a time, and
 * show and hide return false when refused. hide also resets AiCreator.limitLane to -1. isCarIn
 * tests whether the car lies within the segment's z span and in its lane.
 */
using UnityEngine;

public class RoadEx : MonoBehaviour
{
    public enum RoadEx_Type
    {
        Accelerate,
        Decelerate,
        RoadBlock
    }

    public static RoadEx currentRoadEx;

    public RoadEx.RoadEx_Type roadex_Type;

    public CarController carCtrl;

    public float length;

    public int laneType;

    protected bool isShow;

    /// <summary>
    /// Refused when this segment is already shown or another one holds currentRoadEx. Subclasses go
    /// on only when this returns true.
    /// </summary>
    public virtual bool show(Vector3 startPos)
    {
        if (this.isShow)
        {
            return false;
        }
        if (RoadEx.currentRoadEx != null)
        {
            return false;
        }
        base.gameObject.SetActiveRecursively(true);
        this.isShow = true;
        RoadEx.currentRoadEx = this;
        return true;
    }

    public virtual bool hide()
    {
        if (!this.isShow)
        {
            return false;
        }
        base.gameObject.SetActiveRecursively(false);
        AiCreator.limitLane = -1;
        this.isShow = false;
        RoadEx.currentRoadEx = null;
        return true;
    }

    protected bool isCarIn()
    {
        float z = this.carCtrl.currentCar.transform.position.z;
        float x = this.carCtrl.currentCar.transform.position.x;
        // The transform marks the centre, so a 48-long segment at z 100 covers 76 to 124, ends
        // included.
        bool isInLength = z >= base.transform.position.z - 0.5f * this.length && z <= base.transform.position.z + 0.5f * this.length;
        return isInLength && Lane.isInLane(this.laneType, x);
    }
}
