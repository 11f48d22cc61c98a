/// <summary>
/// Maps three lane numbers to road x positions and back. Left is -4.2, Right is 4.2, and Middle or
/// any other number gives 0. Positions at or below -2.1 count as Left, at or above 2.1 as Right,
/// and anything between as Middle, so x = 2.1 reads as Right. isInLane compares that same
/// classification against a given lane number.
/// </summary>
public class Lane
{
    public const int Left = 0;

    public const int Middle = 1;

    public const int Right = 2;

    public static float convertToXpos(int type)
    {
        float result = 0f;
        switch (type)
        {
            case Left:
                result = -4.2f;
                break;
            case Right:
                result = 4.2f;
                break;
        }
        return result;
    }

    public static bool isInLane(int type, float pos)
    {
        int lane = Left;
        if (pos <= -2.1f)
        {
            lane = Left;
        }
        else if (pos > -2.1f && pos < 2.1f)
        {
            lane = Middle;
        }
        else
        {
            lane = Right;
        }
        return lane == type;
    }

    public static int inLane(float pos)
    {
        int result = Left;
        if (pos <= -2.1f)
        {
            result = Left;
        }
        else if (pos > -2.1f && pos < 2.1f)
        {
            result = Middle;
        }
        else
        {
            result = Right;
        }
        return result;
    }
}
