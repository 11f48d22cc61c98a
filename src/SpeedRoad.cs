using UnityEngine;

/// <summary>
/// A speed zone (roadexList entries 0 Accelerate and 1 Decelerate): one lane for zoneLength that
/// drives the car above its top speed or down to its base speed while the car is in it.
/// Scene: roadex_Type and carCtrl set; Start puts it away until show.
/// </summary>
public class SpeedRoad : RoadEx
{
    private const float zoneLength = 60f;

    private void Start()
    {
        base.gameObject.SetActiveRecursively(false);
    }

    private void Update()
    {
        if (GameState.state == GameState.State.UI)
        {
            return;
        }
        if (!GameController.isUseFixedUpdate && GameState.state != GameState.State.Pause)
        {
            base.transform.position += new Vector3(0f, 0f, -CarController.carSpeed * MySmoothDeltaTime.deltaTime);
        }
        if (GameState.state == GameState.State.Play && base.isCarIn())
        {
            if (this.roadex_Type == RoadEx.RoadEx_Type.Accelerate)
            {
                this.carCtrl.currentCar.extremeSpeedUp();
            }
            else
            {
                this.carCtrl.currentCar.extremeSlowDown();
            }
        }
        // Hides once the far end passes z = -10.
        if (base.transform.position.z + 0.5f * this.length < -10f)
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
        this.laneType = UnityEngine.Random.Range(0, 3);
        // Traffic keeps out of the zone's lane; base hide resets limitLane to -1.
        AiCreator.limitLane = this.laneType;
        this.length = zoneLength;
        // The centre sits half a length ahead, so the near end lands at startPos.z.
        base.transform.position = new Vector3(Lane.convertToXpos(this.laneType), 0f, startPos.z + 0.5f * this.length);
        return true;
    }
}
