/*
 * Detects whether the object was rendered between two Updates. OnWillRenderObject records
 * Time.time, and Update compares that time with the one it saw previously.
 */
using UnityEngine;

public class JudgeObjectInCamera : MonoBehaviour
{
    float lastTime = 0.0f, curTime = 0.0f;

    public bool isRendering = false;

    // Update is called once per frame
    void Update()
    {
        if (curTime == lastTime)
        {
            isRendering = false;
        }
        else
        {
            isRendering = true;
        }
        lastTime = curTime;
    }

    void OnWillRenderObject()
    {
        curTime = Time.time;
    }
}
