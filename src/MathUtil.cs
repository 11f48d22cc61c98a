using UnityEngine;

public class MathUtil
{
    /// <summary>
    /// True with probability p (0..1).
    /// </summary>
    public static bool isProbabilityTrue(float p)
    {
        return Random.value < p;
    }

    /// <summary>
    /// count distinct numbers from [min, max) in random order.
    /// </summary>
    public static int[] getRandomNums(int min, int max, int count)
    {
        int[] nums = new int[max - min];
        for (int i = 0; i < nums.Length; i++)
        {
            nums[i] = min + i;
        }
        // Partial Fisher-Yates: each pick is swapped to the front.
        int[] result = new int[count];
        for (int i = 0; i < count; i++)
        {
            int j = Random.Range(i, nums.Length);
            int temp = nums[i];
            nums[i] = nums[j];
            nums[j] = temp;
            result[i] = nums[i];
        }
        return result;
    }
}
