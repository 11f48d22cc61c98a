/*
 * Spins this object about its local up axis every frame, by an angle that scales with frame time.
 */
using UnityEngine;

public class CarStoreRotate : MonoBehaviour
{
    public MyButton btCarStoreVirtual;

    private void Start()
    {
    }

    private void Update()
    {
        base.transform.RotateAroundLocal(Vector3.up, Time.deltaTime * 1f);
    }
}
