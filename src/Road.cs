/*
 * Runs an endless road by placing roadParts end to end from a start position and moving them all
 * toward negative z each frame. Once the front part falls behind RoadController.bottom, it is
 * moved to the back of the ring. When a hide has been requested, recycling stops. The front index
 * then advances as each part passes, and the object is deactivated after every part has gone by.
 * show must run before Update does anything.
 */
using UnityEngine;

public class Road : MonoBehaviour
{
    private const int TIME_QUEEN_SCALE = 65536;

    /// <summary>
    /// Equals 1 / TIME_QUEEN_SCALE, that is 1/65536.
    /// </summary>
    private const float ONE_OVER_TIME_QUEEN_SCALE = 1.5258789E-05f;

    public GameObject[] roadParts;

    public GameObject tunnelDoor;

    public TimeQueen timeQueen = new TimeQueen();

    protected bool isShow;

    protected int firstPartIndex;

    protected bool isNeedHide;

    protected int countWaiting;

    /// <summary>
    /// This is a default; show replaces it with the z size of the first part's renderer bounds when
    /// that part has a renderer.
    /// </summary>
    protected float partLength = 28f;

    private void Update()
    {
        if (!this.isShow)
        {
            return;
        }
        if (GameState.state == GameState.State.UI)
        {
            return;
        }
        if (!GameController.isUseFixedUpdate && GameState.state != GameState.State.Pause)
        {
            this.updatePos();
        }
        // With bottom at 0 and partLength at 28, recycling starts once the front part's z drops
        // below -14.
        if (this.roadParts[this.firstPartIndex].transform.position.z < -0.5f * this.partLength + RoadController.bottom)
        {
            if (!this.isNeedHide)
            {
                this.switchPart();
            }
            else
            {
                // During a hide, parts that leave are not moved back to the end of the road, so
                // the road empties out.
                this.waitHide();
            }
        }
    }

    public virtual void show(Vector3 startPos)
    {
        base.gameObject.SetActiveRecursively(true);
        if (this.roadParts[0].renderer)
        {
            this.partLength = this.roadParts[0].renderer.bounds.size.z;
        }
        for (int i = 0; i < this.roadParts.Length; i++)
        {
            this.roadParts[i].transform.position = new Vector3(0f, 0f, i * this.partLength) + startPos;
        }
        this.isShow = true;
        this.countWaiting = 0;
        this.isNeedHide = false;
        this.firstPartIndex = 0;
    }

    public virtual void hide()
    {
        this.isNeedHide = true;
    }

    public Vector3 getLastAndNextPartPos()
    {
        // Gives the z position where a part placed after the last one would sit. For example, with
        // the front part at z -10 and 4 parts of length 28, the result is z 102.
        return this.roadParts[this.firstPartIndex].transform.position + new Vector3(0f, 0f, this.roadParts.Length * this.partLength);
    }

    protected virtual void switchPart()
    {
        this.roadParts[this.firstPartIndex].transform.position += new Vector3(0f, 0f, this.roadParts.Length * this.partLength);
        this.firstPartIndex = (this.firstPartIndex + 1) % this.roadParts.Length;
    }

    protected virtual void updatePos()
    {
        for (int i = 0; i < this.roadParts.Length; i++)
        {
            this.roadParts[i].transform.position += new Vector3(0f, 0f, -CarController.carSpeed * MySmoothDeltaTime.deltaTime);
        }
    }

    private void debugBreakDelay()
    {
        Debug.Break();
    }

    protected virtual void updatePos2()
    {
        for (int i = 0; i < this.roadParts.Length; i++)
        {
            this.roadParts[i].transform.position += new Vector3(0f, 0f, -CarController.carSpeed * Time.fixedDeltaTime);
        }
    }

    private void waitHide()
    {
        this.firstPartIndex = (this.firstPartIndex + 1) % this.roadParts.Length;
        this.countWaiting++;
        // Each part is counted once as it leaves. After roadParts.Length parts have left, the road
        // is fully gone.
        if (this.countWaiting == this.roadParts.Length)
        {
            this.hideImp();
        }
    }

    private void hideImp()
    {
        this.isShow = false;
        base.gameObject.SetActiveRecursively(false);
    }

    public class TimeQueen
    {
        /// <summary>
        /// A circular buffer of 64 slots. One slot stays empty so that full and empty can be told
        /// apart, which means it holds at most 63 values.
        /// </summary>
        private const int MAX_TIME_QUEEN_LENGTH = 64;

        public const int BIT_NUMBER = 63;

        public const int BIT_NUMBER_COUNT = 7;

        public int[] times = new int[MAX_TIME_QUEEN_LENGTH];

        public int tail;

        public int head;

        public int sum;

        public void clear()
        {
            this.sum = this.tail = this.head = 0;
        }

        public bool empty()
        {
            return this.tail == this.head;
        }

        public bool full()
        {
            return this.head == this.next(this.tail);
        }

        public int next(int index)
        {
            // Masking with 63 wraps the index, so 63 becomes 0.
            return index + 1 & BIT_NUMBER;
        }

        public int front(int index)
        {
            // Steps back one slot with wraparound, so 0 becomes 63.
            return index + MAX_TIME_QUEEN_LENGTH - 1 & BIT_NUMBER;
        }

        /// <summary>
        /// The mean of the held values; for example, a sum of 1260 over 63 held values gives 20.
        /// An empty queue gives 0.
        /// </summary>
        public int ave()
        {
            // The count is masked so it still works when tail has wrapped past the end of the
            // buffer; for example, head 60 and tail 5 give 9.
            return this.empty() ? 0 : this.sum / (this.tail - this.head & BIT_NUMBER);
        }

        public void insert(int time)
        {
            if (this.full())
            {
                // When the buffer is full, the oldest value is dropped from sum first, so sum
                // always covers only the most recent 63 inserts.
                this.sum -= this.times[this.head];
                this.head = this.next(this.head);
                this.times[this.tail] = time;
                this.sum += time;
                this.tail = this.next(this.tail);
            }
            else
            {
                this.times[this.tail] = time;
                this.sum += time;
                this.tail = this.next(this.tail);
            }
        }
    }
}
