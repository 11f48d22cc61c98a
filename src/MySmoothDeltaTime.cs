/// <summary>
/// Averages the last 16 frame times in a ring buffer: each insert swaps the oldest sample out of a
/// running sum and sets deltaTime to sum / 16. After clear every slot is zero, so a single 0.032 s
/// insert gives 0.002.
/// </summary>
class MySmoothDeltaTime
{
    private const int timeQueueCount = 16;
    private static float[] timeQueue = new float[timeQueueCount];
    private const float timeQueueCount_Reciprocal = 1.0f / timeQueueCount;
    public static float deltaTime;
    private static int timeQueueIndex;
    private static float preAllOfTime;

    public static void insertDeltaTime(float time)
    {
        float allOfTime = preAllOfTime + time - timeQueue[timeQueueIndex];
        timeQueue[timeQueueIndex] = time;
        timeQueueIndex = (timeQueueIndex + 1) % timeQueueCount;
        preAllOfTime = allOfTime;
        deltaTime = allOfTime * timeQueueCount_Reciprocal;
    }

    public static void clear()
    {
        for (int i = 0; i < timeQueue.Length; i++)
        {
            timeQueue[i] = 0;
        }
        timeQueueIndex = 0;
        preAllOfTime = 0;
        deltaTime = 0;
    }
}
