/*
 * Draws a debug toggle button at the bottom centre of the screen, and while it is on, shows
 * sliders for time scale and the AI spawn distances. Each slider takes the current value and its
 * result is written straight back every GUI pass.
 */
using UnityEngine;

public class BW_GUI_Controler : MonoBehaviour
{
    static bool debugFlag;

    static BW_Slider SLD_Time_Scale;

    static BW_Slider SLD_SMALL_AI_Speed;
    static BW_Slider SLD_MIDDLE_AI_Speed;
    static BW_Slider SLD_BIG_AI_Speed;
    static BW_Slider SLD_SteeringP;

    static BW_Slider SLD_RoadExP;
    static BW_Slider SLD_FogP;
    static BW_Slider SLD_CarSensitivityFactor;
    static BW_Slider SLD_MinCreateDistance;
    static BW_Slider SLD_MaxCreateDistance;

    void Awake()
    {
        SLD_Time_Scale = new BW_Slider();
        SLD_Time_Scale.init(0, 700, BW_Slider.GUI_TYPE_HORIZONTAL, 300, 2, "Scale");

        SLD_MinCreateDistance = new BW_Slider();
        SLD_MinCreateDistance.init(0, 200, BW_Slider.GUI_TYPE_HORIZONTAL, 300, 500, "minS");
        SLD_MaxCreateDistance = new BW_Slider();
        SLD_MaxCreateDistance.init(0, 300, BW_Slider.GUI_TYPE_HORIZONTAL, 300, 1000, "maxS");
    }

    void Start()
    {
        debugFlag = false;
    }

    void OnGUI()
    {
        // Button is 75 by 50 and sits on the bottom edge, with its left edge at width/2 - 37
        // because 75/2 is integer division. It is labelled "True" or "False".
        if (GUI.Button(new Rect(Screen.width / 2 - 75 / 2, Screen.height - 50, 75, 50), debugFlag.ToString()))
        {
            debugFlag = !debugFlag;
        }

        if (debugFlag) {
            // These sliders are only drawn and applied while debug is on. When it is off, the
            // values simply keep their last setting.
            Time.timeScale = SLD_Time_Scale.onGUI(Time.timeScale);
            AiCreator.minCreateDistance = SLD_MinCreateDistance.onGUI(AiCreator.minCreateDistance);
            AiCreator.maxCreateDistance = SLD_MaxCreateDistance.onGUI(AiCreator.maxCreateDistance);
        }
    }
}
