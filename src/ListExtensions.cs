using System.Collections.Generic;

public static class ListExtensions
{
    /// <summary>
    /// Shuffles the list in place (Fisher-Yates), using the engine's random generator.
    /// </summary>
    public static void Shuffle<T>(this IList<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T value = list[i];
            list[i] = list[j];
            list[j] = value;
        }
    }
}
