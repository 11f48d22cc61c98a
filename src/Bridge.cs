/*
 * Scrolls a bridge made of road parts and sea planes toward the viewer. The sea planes move at the
 * same speed as the road parts. Each of the four Road hooks is overridden to run the base road
 * logic and then apply the same step to the sea planes. The planes are recycled on the road's
 * schedule, one plane each time a road part is recycled.
 */
using UnityEngine;

//数据结构，记录一个值对
public struct Pair
{
    public int first;
    public int second;
    public Pair(int f, int s)
    {
        first = f;
        second = s;
    }
};

public struct Pairf
{
    public float first;
    public float second;
    public Pairf(float f, float s)
    {
        first = f;
        second = s;
    }
};

public class Bridge : Road
{
    public GameObject[] seaPlanes;
    int firstPlaneIndex = 0;

    protected override void updatePos()
    {
        base.updatePos();

        for (int i = 0; i < seaPlanes.Length; ++i)
        {
            seaPlanes[i].transform.position += new Vector3(0.0f, 0.0f, -CarController.carSpeed * MySmoothDeltaTime.deltaTime);
        }
    }
    protected override void updatePos2()
    {
        base.updatePos2();

        for (int i = 0; i < seaPlanes.Length; ++i)
        {
            seaPlanes[i].transform.position += new Vector3(0.0f, 0.0f, -CarController.carSpeed * Time.fixedDeltaTime);
        }
    }
    protected override void switchPart()
    {
        base.switchPart();

        // Moving the front plane forward by seaPlanes.Length * partLength places it just past the
        // last plane; for example, with 3 planes and a partLength of 28 it moves forward 84.
        seaPlanes[firstPlaneIndex].transform.position += new Vector3(0.0f, 0.0f, seaPlanes.Length * partLength);
        firstPlaneIndex = (firstPlaneIndex + 1) % seaPlanes.Length;
    }
    public override void show(Vector3 startPos)
    {
        base.show(startPos);

        for (int i = 0; i < seaPlanes.Length; ++i)
        {
            seaPlanes[i].transform.position = new Vector3(0.0f, 0.0f, i * partLength) + startPos;
        }
        firstPlaneIndex = 0;
    }
}
