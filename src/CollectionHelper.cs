/*
 * Adds an in-place Fisher–Yates Shuffle extension for any IList. Passing a seed makes the
 * resulting order repeatable, while omitting it uses a fresh System.Random.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class CollectionHelper
{
    public static void Shuffle<T>(this IList<T> list, int? seed = null)
    {
        System.Random rng;
        if (seed == null)
        {
            rng = new System.Random();
        }
        else
        {
            rng = new System.Random((int)seed);
        }
        int n = list.Count;
        while (n > 1)
        {
            n--;
            int k = rng.Next(n + 1);
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }
}
