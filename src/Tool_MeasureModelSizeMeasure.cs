/*
 * Reads the renderer's world bounds size once at start; Update does nothing.
 */
using UnityEngine;

public class Tool_MeasureModelSizeMeasure : MonoBehaviour
{
    private void Start()
    {
        Vector3 size = base.renderer.bounds.size;
    }

    private void Update()
    {
    }
}
