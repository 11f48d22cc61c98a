using UnityEngine;

/// <summary>
/// The magnet pickup: put out in a random lane, it scrolls with the road; the car reaching it
/// starts the Magnet prop. Scene: an object in the road (RoadController.magnet), put away by
/// RoadController.reset.
/// </summary>
public class Magnet : MonoBehaviour
{
    private const float reachX = 1.8f;

    private const float reachZ = 3f;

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
        Vector3 carPos = CarController.instance.currentCar.transform.position;
        if (GameState.state == GameState.State.Play && Mathf.Abs(base.transform.position.x - carPos.x) < reachX && Mathf.Abs(base.transform.position.z - carPos.z) < reachZ)
        {
            this.hide();
            GameProp.instance.startProp(GameProp.Type.Magnet);
            EventManager.onGoldMagnet();
        }
        else if (base.transform.position.z < RoadController.bottom)
        {
            this.hide();
        }
    }

    public void show(float z)
    {
        base.gameObject.SetActiveRecursively(true);
        base.transform.position = new Vector3(Lane.convertToXpos(UnityEngine.Random.Range(0, 3)), base.transform.position.y, z);
    }

    public void hide()
    {
        base.gameObject.SetActiveRecursively(false);
    }
}
