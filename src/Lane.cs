public class Lane
{
    public const int Left = 0;

    public const int Middle = 1;

    public const int Right = 2;

    /// <summary>
    /// Left gives -4.2 and Right gives 4.2. Middle and any other value give 0.
    /// </summary>
    public static float convertToXpos(int type)
    {
        float result = 0f;
        switch (type)
        {
            case 0:
                result = -4.2f;
                break;
            case 2:
                result = 4.2f;
                break;
        }
        return result;
    }

    public static bool isInLane(int type, float pos)
    {
        int num = 0;
        // The borders at ±2.1 lie midway between lane centres. Exactly -2.1 counts as left and
        // exactly 2.1 as right.
        if (pos <= -2.1f)
        {
            num = 0;
        }
        else if (pos > -2.1f && pos < 2.1f)
        {
            num = 1;
        }
        else
        {
            num = 2;
        }
        return num == type;
    }

    public static int inLane(float pos)
    {
        int result = 0;
        if (pos <= -2.1f)
        {
            result = 0;
        }
        else if (pos > -2.1f && pos < 2.1f)
        {
            result = 1;
        }
        else
        {
            result = 2;
        }
        return result;
    }
}
