using UnityEngine;
using System.Collections;

/// <summary>
/// The count-in of the Prepare state: "Ready", then "Go", over its 2 seconds, then Play.
/// Scene: put it on an object with a GUIText; no fields to wire.
/// </summary>
public class UIReadyGo : MonoBehaviour
{
    private const float timeReady = 1.0f;
    private const float timeGo = 1.0f;

    // Showing it again restarts the count-in.
    public void show()
    {
        gameObject.SetActiveRecursively(true);
        guiText.text = "Ready";

        StopCoroutine("waitFuncReadyGo");
        StartCoroutine("waitFuncReadyGo");
    }

    public void hide()
    {
        gameObject.SetActiveRecursively(false);
    }

    IEnumerator waitFuncReadyGo()
    {
        yield return new WaitForSeconds(timeReady);
        guiText.text = "Go";

        yield return new WaitForSeconds(timeGo);
        // Leaving Prepare hides this screen (UIController.onPrepareExit).
        GameController.instance.setState(GameState.State.Play);
    }
}
