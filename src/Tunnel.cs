/*
 * Road variant shown between levels, with an entrance door at the front of its first part and an
 * exit door behind its last part. The entrance is whichever tunnel-front child matches the
 * previous road's tunnelDoor. It stays attached only until the first part is switched out. hide
 * raises the tunnel-exit event and places the exit door.
 */
using UnityEngine;

public class Tunnel : Road
{
    private const float tunnelFrontZpos = -14.1f;

    private const float tunnelBackZpos = 14.1f;

    public GameObject tunneFrontlObjects;

    private GameObject[] tunnelFrontList;

    private GameObject currentTunnelFront;

    private bool isShowTunnelFront;

    private void Awake()
    {
        this.tunnelFrontList = new GameObject[this.tunneFrontlObjects.transform.childCount];
        for (int i = 0; i < this.tunnelFrontList.Length; i++)
        {
            this.tunnelFrontList[i] = this.tunneFrontlObjects.transform.GetChild(i).gameObject;
        }
    }

    /// <summary>
    /// currentTunnelFront must be set before show, which parents it to the first part. hideOther
    /// then deactivates every other front.
    /// </summary>
    public void show(Vector3 startPos, GameObject tunnelDoor)
    {
        this.currentTunnelFront = tunnelDoor;
        this.show(startPos);
        this.hideOther(this.tunnelFrontList, this.currentTunnelFront);
    }

    public override void show(Vector3 startPos)
    {
        base.show(startPos);
        this.showTunnelFront(this.roadParts[this.firstPartIndex].transform);
        this.hideTunnelBack();
    }

    public override void hide()
    {
        EventManager.onExitTunnel();
        base.hide();
        // With 4 parts and firstPartIndex 2, the last part is (2 + 4 - 1) % 4 = 1, and the exit
        // door goes at local z 14.1 on it.
        this.showTunnelBack(this.roadParts[(this.firstPartIndex + this.roadParts.Length - 1) % this.roadParts.Length].transform);
    }

    protected override void switchPart()
    {
        base.switchPart();
        if (this.isShowTunnelFront)
        {
            this.hideTunnelFront();
        }
    }

    private void showTunnelFront(Transform parent)
    {
        this.currentTunnelFront.SetActiveRecursively(true);
        this.currentTunnelFront.transform.parent = parent;
        this.currentTunnelFront.transform.localPosition = new Vector3(0f, 0f, tunnelFrontZpos);
        this.isShowTunnelFront = true;
    }

    private void hideTunnelFront()
    {
        // Returning the door to the tunnel's own transform detaches it from the road part before
        // it is deactivated.
        this.currentTunnelFront.transform.parent = base.transform;
        this.currentTunnelFront.SetActiveRecursively(false);
        this.isShowTunnelFront = false;
    }

    private void showTunnelBack(Transform parent)
    {
        this.tunnelDoor.SetActiveRecursively(true);
        this.tunnelDoor.transform.parent = parent;
        this.tunnelDoor.transform.localPosition = new Vector3(0f, 0f, tunnelBackZpos);
    }

    private void hideTunnelBack()
    {
        this.tunnelDoor.transform.parent = base.transform;
        this.tunnelDoor.SetActiveRecursively(false);
    }

    private void hideOther(GameObject[] objectList, GameObject shownObject)
    {
        for (int i = 0; i < objectList.Length; i++)
        {
            if (objectList[i] == shownObject)
            {
                objectList[i].SetActiveRecursively(true);
            }
            else
            {
                objectList[i].SetActiveRecursively(false);
            }
        }
    }
}
