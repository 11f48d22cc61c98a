using UnityEngine;

/// <summary>
/// The car's exhaust flame, shown while the car speeds up. Scene: on the flame object, a child of
/// each car template, with the flames (MuzzleFlash) below it; the car's Car.blow points to it.
/// </summary>
public class Blow : MonoBehaviour
{
    public void show()
    {
        setVisible(true);
    }

    public void hide()
    {
        setVisible(false);
    }

    private void setVisible(bool visible)
    {
        // Car calls show every frame while speeding up.
        if (gameObject.active != visible)
            gameObject.SetActiveRecursively(visible);
    }
}
