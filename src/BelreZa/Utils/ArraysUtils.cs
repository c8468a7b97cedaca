/*
 * Adds a lazy Fisher–Yates shuffle over a copy of the sequence, so the source is left untouched
 * and each enumeration reshuffles.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace BelreZa.Utils
{
    public static class ArraysUtils
    {
        public static IEnumerable<T> Shuffle<T>(this IEnumerable<T> source, Random rng)
        {
            var elements = source.ToArray();
            for (var i = elements.Length - 1; i >= 0; i--)
            {
                var swapIndex = rng.Next(i + 1);
                yield return elements[swapIndex];
                // Refills the taken slot with the last unpicked element, keeping indices 0..i-1 as
                // the pool still to draw from.
                elements[swapIndex] = elements[i];
            }
        }
    }
}
