using UnityEngine;

public static class ArrayShuffle
{
    /// <summary>
    /// Puts the values in a random order, in place (Fisher–Yates).
    /// </summary>
    public static void Shuffle(int[] array)
    {
        for (int i = array.Length - 1; i > 0; i--)
        {
            int j = Random.Range(0, i + 1);
            int value = array[i];
            array[i] = array[j];
            array[j] = value;
        }
    }
}
