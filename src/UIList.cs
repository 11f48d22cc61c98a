/*
 * Implements a vertically scrolling list with drag, fling deceleration and a timed spring-back
 * when the content is pulled past its ends. Positions are tracked in pixels:
 * topScreen/bottomScreen bound the camera view and topList/bottomList bound the content, while
 * moveAll shifts the transform by the same amount in viewport units so both stay in step. A state
 * machine in Update chooses each frame's behaviour. Hand follows the pointer and averages recent
 * velocities on release, InScreen decelerates the fling, OutScreen_SlowVelocity brakes fast after
 * an overshoot, and OutScreen_Return eases back to the nearest edge. A list no taller than the
 * camera is put in CanNotMove and never scrolls.
 */
using UnityEngine;

public class UIList : MonoBehaviour
{
    /// <summary>
    /// Size of the ring buffer of per-frame drag velocities. The release velocity is the buffer's
    /// sum divided by this count, so slots left unfilled by a short drag count as zero.
    /// </summary>
    private const int velocityQueueCount = 8;

    public Camera listCamera;
    public GUITexture topItem;
    public GUITexture bottomItem;
    private float topScreen;
    /// <summary>
    /// bottomScreen is never assigned, so it stays 0 and acts as the pixel bottom of the view.
    /// </summary>
    private float bottomScreen;
    private float topList;
    private float bottomList;

    private float realDeltaTime;
    private float lastRealTime;

    /// <summary>
    /// Deceleration in pixels per second squared while inside the bounds, and the maximum fling
    /// speed in pixels per second.
    /// </summary>
    private float slowAccelerationInScreen = 1500f;
    private float limitSpeed = 2000f;

    /// <summary>
    /// Seconds allowed to brake to zero after leaving the bounds, and the duration of the
    /// spring-back ease.
    /// </summary>
    private float slowTimeOutScreen = 0.1f;
    private float returnTimeOutScreen = 0.2f;


    private ListState state;
    private Vector2 lastPos;
    private Vector2 offset;
    private float velocityY;
    /// <summary>
    /// Direction of the fling at release. Damping stops once velocityY no longer has this sign, so
    /// the list never reverses on its own.
    /// </summary>
    private int velocitySign;
    private float[] velocityQueue = new float[velocityQueueCount];
    private float startVelocityOutScreen;
    private float returnLength;
    private float returnElapsed;
    private float preReturnPos;

    private int velocityQueueIndex;

    private float preAllOfVelocities;

    private enum ListState
    {
        InScreen,
        Hand,
        OutScreen_SlowVelocity,
        OutScreen_Return,
        CanNotMove
    }

    private bool isInit;

    private void init()
    {
        // Start and show() both call init, and this guard makes the measuring run only once.
        if(isInit)
        {
            return;
        }

        topScreen = listCamera.pixelHeight;
        bottomList = bottomScreen;
        // Content height in pixels is the vertical gap between the top and bottom items (a
        // viewport fraction times the camera pixel height) plus the top item's pixel height. For
        // example, items 1.4 apart on an 800-pixel camera with a 60-pixel item give 1.4*800+60 =
        // 1180. topList starts at that height above bottomList (0), and forceToTop then shifts
        // everything so that topList equals topScreen.
        topList = (topItem.transform.position.y - bottomItem.transform.position.y) * listCamera.pixelHeight + topItem.pixelInset.height;

        // Content that fits in the camera cannot scroll. Update returns at once in this state, and
        // show() never leaves it.
        if(topList <= listCamera.pixelHeight)
        {
            setState(ListState.CanNotMove);
        }

        forceToTop();

        for(int i=0;i<velocityQueue.Length;i++)
        {
            velocityQueue[i] = 0f;
        }

        velocityQueueIndex = 0;

        isInit = true;
    }

    void Start()
    {
        init();
    }

    public void show()
    {
        init();

        gameObject.SetActiveRecursively(true);
        // Each showing clears any leftover fling and scrolls back to the top.
        velocityY = 0f;
        forceToTop();

        if(state != ListState.CanNotMove)
        setState(ListState.InScreen);
    }

    public void hide()
    {
        gameObject.SetActiveRecursively(false);
    }

    void Update()
    {
        if(state == ListState.CanNotMove)
            return;

        realDeltaTime = Time.deltaTime;

        // Any touch or mouse press switches to Hand whatever the current state, interrupting a
        // fling or a spring-back. setState ignores the call if the state is already Hand.
        if(Input.touchCount > 0 || Input.GetMouseButtonDown(0))
        {
            setState(ListState.Hand);
        }

        switch(state)
        {
            case ListState.Hand:
                // Android reads touch 0 and the editors read mouse button 0; on any other platform
                // Hand does nothing.
                if(Application.platform == RuntimePlatform.Android)
                {
                    if(Input.GetTouch(0).phase == TouchPhase.Began)
                    {
                        lastPos = Input.GetTouch(0).position;
                        offset = Vector2.zero;
                    }
                    else if(Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(0).phase == TouchPhase.Stationary)
                    {
                        // The pixel delta since the last frame is applied at once and stored as
                        // pixels per second. For example, 12 pixels over 0.016 s stores 750.
                        offset = Input.GetTouch(0).position - lastPos;
                        lastPos = Input.GetTouch(0).position;
                        
                        moveAll(offset.y);

                        velocityQueue[velocityQueueIndex] = offset.y / realDeltaTime;
                        velocityQueueIndex = (velocityQueueIndex + 1) % velocityQueueCount;
                    }
                    else if(Input.GetTouch(0).phase == TouchPhase.Ended || Input.GetTouch(0).phase == TouchPhase.Canceled)
                    {
                        float allOfVelocities = 0f;
                        for(int i=0;i<velocityQueue.Length;i++)
                        {
                            allOfVelocities += velocityQueue[i];
                        }
                        
                        // Averages over all 8 slots, then clamps to ±limitSpeed. The buffer is
                        // cleared so the next drag starts from zero.
                        velocityY = allOfVelocities / velocityQueueCount;
                        
                        for(int i=0;i<velocityQueue.Length;i++)
                        {
                            velocityQueue[i] = 0f;
                        }
                        
                        velocityQueueIndex = 0;
                        
                        velocityY = Mathf.Clamp(velocityY,-limitSpeed,limitSpeed);
                        
                        // A velocity of exactly zero counts as positive.
                        if(velocityY >= 0f)
                        {
                            velocitySign = 1;
                        }
                        else
                        {
                            velocitySign = -1;
                        }
						
                        // If the content is already out of bounds it goes straight to the
                        // spring-back, skipping the braking phase; otherwise InScreen carries on
                        // the fling.
                        setState(getHandNextState());
                    }
                }
                else if(Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor)
                {
                    if(Input.GetMouseButtonDown(0))
                    {
                        lastPos = new Vector2(Input.mousePosition.x , Input.mousePosition.y);
                        offset = Vector2.zero;
                    }
                    else if(Input.GetMouseButton(0))
                    {
                        offset = new Vector2(Input.mousePosition.x , Input.mousePosition.y) - lastPos;
                        lastPos = new Vector2(Input.mousePosition.x , Input.mousePosition.y);
                        
                        moveAll(offset.y);
                        
                        velocityQueue[velocityQueueIndex] = offset.y / realDeltaTime;
                        velocityQueueIndex = (velocityQueueIndex + 1) % velocityQueueCount;
                    }
                    else if(Input.GetMouseButtonUp(0))
                    {
                        float allOfVelocities = 0f;
                        for(int i=0;i<velocityQueue.Length;i++)
                        {
                            allOfVelocities += velocityQueue[i];
                        }
                        
                        velocityY = allOfVelocities / velocityQueueCount;
                        
                        for(int i=0;i<velocityQueue.Length;i++)
                        {
                            velocityQueue[i] = 0f;
                        }
                        
                        velocityQueueIndex = 0;
                        
                        velocityY = Mathf.Clamp(velocityY,-limitSpeed,limitSpeed);
                        
                        if(velocityY >= 0f)
                        {
                            velocitySign = 1;
                        }
                        else
                        {
                            velocitySign = -1;
                        }
						
                        setState(getHandNextState());
                    }
                }
                break;
            case ListState.InScreen:
                dampMoveInScreen();

                // Once the fling carries the content past an edge, the state switches to fast
                // braking.
                if(topList < topScreen || bottomList > bottomScreen)
                {
                    setState(ListState.OutScreen_SlowVelocity);
                }
                break;
            case ListState.OutScreen_SlowVelocity:
                if(slowVelocityOutScreen())
                {
                    setState(ListState.OutScreen_Return);
                }
                break;
            case ListState.OutScreen_Return:
                if(updateReturn())
                {
                    velocityY = 0f;
                    setState(ListState.InScreen);
                }
                break;
        }
    }

    private void moveAll(float deltaY)
    {
        // Dividing the pixel delta by the camera's pixel height converts it to the viewport units
        // the transform uses, while the tracked bounds stay in pixels.
        transform.position += new Vector3(0f , deltaY / listCamera.pixelHeight , 0f);

        topList += deltaY;
        bottomList += deltaY;
    }

    private void dampMoveInScreen()
    {
        // Reduces speed by slowAccelerationInScreen per second against the fling direction. Once
        // the speed falls under 0.01 or changes sign, it is set to 0. For example, 1000 px/s at
        // 1500 px/s² stops in about 0.67 s.
        if(Mathf.Abs(velocityY) > 0.01f && velocityY * velocitySign > 0f)
        {
            velocityY -= realDeltaTime * (slowAccelerationInScreen * velocitySign);
        }
        else
        {
            velocityY = 0f;
        }

        moveAll(velocityY * realDeltaTime);
    }

    private void forceToTop()
    {
        float deltaY = topScreen - topList;

        moveAll(deltaY);
    }

    private void forceToBottom()
    {
        float deltaY = bottomScreen - bottomList;

        moveAll(deltaY);
    }

    private bool slowVelocityOutScreen()
    {
        bool ret;
        if(Mathf.Abs(velocityY) > 0.01f && velocityY * velocitySign > 0f)
        {
            // Linear braking that takes the entry speed to zero in about slowTimeOutScreen,
            // subtracting startVelocityOutScreen*dt/0.1 each frame. It returns true once stopped,
            // which starts the return.
            velocityY -= realDeltaTime * startVelocityOutScreen / slowTimeOutScreen;
            ret = false;
        }
        else
        {
            velocityY = 0f;
            ret = true;
        }

        moveAll(velocityY * realDeltaTime);

        return ret;
    }

    private bool updateReturn()
    {
        returnElapsed += realDeltaTime;
        if(returnElapsed < returnTimeOutScreen)
        {
            // Half-sine ease: pos runs from 0 to returnLength as the elapsed time runs from 0 to
            // returnTimeOutScreen, slow at both ends, with pos = returnLength/2 at 0.1 s. Only the
            // change since the previous frame is applied.
            float pos = returnLength / 2f * (Mathf.Sin(returnElapsed * Mathf.PI / returnTimeOutScreen - Mathf.PI / 2f) + 1f);
            float deltaY = pos - preReturnPos;
            preReturnPos = pos;

            moveAll(deltaY);

            return false;
        }

        // The last partial step is never applied after time runs out, so snapping to the edge
        // removes that remainder.
        if(topList < topScreen)
        {
            forceToTop();
        }
        else if(bottomList > bottomScreen)
        {
            forceToBottom();
        }
        return true;
    }

    private void setState(ListState newState)
    {
        // Requests for the current state are ignored, so onStateEnter's setup runs only on a real
        // change, for example not on every frame of a touch.
        if(state == newState)
        {
            return;
        }

        state = newState;

        onStateEnter(newState);
    }

    private void onStateEnter(ListState newState)
    {
        switch(newState)
        {
            case ListState.Hand:
                break;
            case ListState.InScreen:
                break;
            case ListState.OutScreen_SlowVelocity:
                // The entry speed is captured here so slowVelocityOutScreen brakes at a fixed rate
                // from it.
                startVelocityOutScreen = velocityY;
                break;
            case ListState.OutScreen_Return:
                // returnLength is positive when the top edge has dropped below the screen top and
                // negative when the bottom edge has risen above the screen bottom. If neither
                // holds, the previous value is kept.
                if(topList < topScreen)
                {
                    returnLength = topScreen - topList;
                }
                else if(bottomList > bottomScreen)
                {
                    returnLength = bottomScreen - bottomList;
                }
                returnElapsed = 0f;
                preReturnPos = 0f;
                break;
        }
    }

    private ListState getHandNextState()
    {
        if(topList < topScreen || bottomList > bottomScreen)
        {
            return ListState.OutScreen_Return;
        }

        return ListState.InScreen;
    }
}
