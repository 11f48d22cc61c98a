/*
 * While the game state is Play, shows each frame's instantaneous rate on the attached GUIText and
 * colours it green, yellow or red at the 40 and 20 fps thresholds. On slow frames it turns the
 * profiler on and schedules Debug.Break a tenth of a second later. It also tracks the lowest rate
 * seen after the first ten seconds.
 */
using UnityEngine;

public class FpsTest : MonoBehaviour
{
    public int fps = 0;
    public int minFps = 0;
    public float runtimeMemery=0;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        if (GameState.state == GameState.State.Play)
        {
            // A 0.025 s frame reads as 40; the int cast truncates any fraction.
            fps = (int)(1F / Time.deltaTime);

            this.guiText.text = "frame:" + fps.ToString();

            if (fps < 20)
            {
                //保证5帧的时间
                Invoke("debugBreakDelay", 0.1f);
                Profiler.enabled = true;
                this.guiText.material.color = Color.red;
            }
            else if (fps < 40)
            {
                this.guiText.material.color = Color.yellow;

                //先保证没有加载场景
                if (Time.time > 10f)
                {
                    if (!this.IsInvoking("debugBreakDelay"))
                    {
                        Invoke("debugBreakDelay", 0.1f);
                    }
                    Profiler.enabled = true;
                }
            }
            else
            {
                this.guiText.material.color = Color.green;
            }

            if ((minFps == 0 || fps < minFps) && Time.time > 10f)
            {
                minFps = fps;
            }

        }
    }

    void debugBreakDelay()
    {
        Debug.Break();
    }

}
