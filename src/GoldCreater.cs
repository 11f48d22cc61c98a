using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lays rows of coins on the road and scrolls them with it. A coin the car reaches is collected
/// (by distance: any collision would crash the car); while the Magnet prop is in use, coins ahead
/// within reach fly to the car. Scene: a component in the road (RoadController.goldCreater);
/// goldPrefab is the coin template, copied with Instantiate.
/// </summary>
public class GoldCreater : MonoBehaviour
{
    private const int goldCount = 8;

    private const float goldSpace = 5f;

    private const float reachX = 1.8f;

    private const float reachZ = 3f;

    private const float magnetReach = 40f;

    private const float magnetSpeed = 60f;

    public GameObject goldPrefab;

    private List<GameObject> golds = new List<GameObject>();

    private void Update()
    {
        if (GameState.state == GameState.State.UI)
        {
            return;
        }
        Vector3 carPos = CarController.instance.currentCar.transform.position;
        bool isMagnet = GameProp.instance.isPropUsing(GameProp.Type.Magnet);
        for (int i = this.golds.Count - 1; i >= 0; i--)
        {
            Transform gold = this.golds[i].transform;
            if (!GameController.isUseFixedUpdate && GameState.state != GameState.State.Pause)
            {
                gold.position += new Vector3(0f, 0f, -CarController.carSpeed * MySmoothDeltaTime.deltaTime);
            }
            if (GameState.state == GameState.State.Play)
            {
                float dz = gold.position.z - carPos.z;
                if (isMagnet && dz > -reachZ && dz < magnetReach)
                {
                    gold.position = Vector3.MoveTowards(gold.position, carPos, magnetSpeed * MySmoothDeltaTime.deltaTime);
                    dz = gold.position.z - carPos.z;
                }
                if (Mathf.Abs(gold.position.x - carPos.x) < reachX && Mathf.Abs(dz) < reachZ)
                {
                    this.removeGold(i);
                    UIPlaying.countCoins++;
                    GameData.goldAmounts++;
                    EventManager.onGetGoldUpdate();
                    continue;
                }
            }
            if (gold.position.z < RoadController.bottom)
            {
                this.removeGold(i);
            }
        }
    }

    /// <summary>
    /// Styles 0..2 lay a straight row in lane style % 3; styles 3..5 slant from that lane across
    /// the road.
    /// </summary>
    public void createGold(int style, Vector3 pos)
    {
        int lane = style % 3;
        float startX = Lane.convertToXpos(lane);
        float endX = style < 3 ? startX : (lane == Lane.Middle ? Lane.convertToXpos(Lane.Right) : -startX);
        for (int i = 0; i < goldCount; i++)
        {
            GameObject gold = UnityEngine.Object.Instantiate(this.goldPrefab) as GameObject;
            gold.transform.parent = base.transform;
            gold.transform.position = pos + new Vector3(Mathf.Lerp(startX, endX, (float)i / (goldCount - 1)), 0f, i * goldSpace);
            this.golds.Add(gold);
        }
    }

    public void destroyAllGolds()
    {
        for (int i = this.golds.Count - 1; i >= 0; i--)
        {
            this.removeGold(i);
        }
    }

    private void removeGold(int index)
    {
        UnityEngine.Object.Destroy(this.golds[index]);
        this.golds.RemoveAt(index);
    }
}
