// Stand-in for Futile's RXRandom helper (a 2D library for Unity, not available here): an in-place
// shuffle of a list, drawn from UnityEngine.Random.
using System.Collections.Generic;

public static class RXRandom
{
    public static void Shuffle<T>(List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = UnityEngine.Random.Range(0, i + 1);
            T tmp = list[i]; list[i] = list[j]; list[j] = tmp;
        }
    }
}
