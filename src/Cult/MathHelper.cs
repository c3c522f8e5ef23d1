/*
 * Holds geometry and distribution helpers. IsPointInPoly tests a point against a quadrilateral on
 * the XZ plane, ignoring Y. SplitIntoSources spreads an amount over the sources that pass
 * validation in rounds of equal shares, lets each source return what it could not take, drops
 * sources that turn invalid and returns what was left unplaced.
 */
using UnityEngine;
using System;

using System.Linq;
using System.Collections.Generic;

namespace Cult
{
  public static class MathHelper
  {
    /// <summary>
    /// ray-casting point-in-polygon test for a four-point polygon on the XZ plane
    /// </summary>
    public static bool IsPointInPoly(Vector3[] square, Vector3 point)
    {
      bool isInside = false;
      // j trails i, so with four points the first edge runs from square[3] to square[0]; the loop
      // reads exactly four points.
      int j = square.Length - 1;
      for (int i = -1; ++i < 4;)
      {
        // The half-open Z test skips horizontal edges, which also keeps the division below from
        // dividing by zero.
        if ((square[i].z <= point.z && point.z < square[j].z) || (square[j].z <= point.z && point.z < square[i].z))
        {
          if (point.x < (square[j].x - square[i].x) * (point.z - square[i].z) /
             (square[j].z - square[i].z) + square[i].x)
          {
            isInside = !isInside;
          }
        }
        j = i;
      }

      return isInside;
    }

    /// <param name="partialFuncWithRest">Func(sourceToExtractFrom, amountExtracted) returns amount left</param>
    public static int SplitIntoSources<TSource>(
      IEnumerable<TSource> sources,
      Func<TSource, bool> validation,
      Func<TSource, int, int> partialFuncWithRest,
      int amount,
      int maxAmountPerSource = int.MaxValue)
    {
      var sourcesList = sources.Where(validation).ToList();

      // maxAmountPerSource caps each source's total over all rounds, since each round's share is
      // subtracted from it.
      while (sourcesList.Count > 0 && amount > 0 && maxAmountPerSource > 0)
      {
        var sourcesCount = sourcesList.Count;
        var amountPerSource = CalculateAmountPerSource(amount, sourcesCount, maxAmountPerSource);
        maxAmountPerSource -= amountPerSource;

        if (amountPerSource > 0)
        {
          // Walking backwards lets RemoveAt drop a source without shifting the indices still to
          // visit.
          for (int i = sourcesCount - 1; i >= 0 && amount > 0; i--)
          {
            var source = sourcesList[i];
            if (validation(source))
            {
              // The callback returns the part it could not take, so a share of 4 with 1 returned
              // lowers amount by 3.
              amount += partialFuncWithRest(source, amountPerSource);
              amount -= amountPerSource;
            }

            if (!validation(source))
            {
              sourcesList.RemoveAt(i);
            }
          }
        }
      }

      return amount;
    }

    private static int CalculateAmountPerSource(int amount, int sourcesCount, int maxAmountPerSource)
    {
      // Ceiling division: 10 over 3 sources gives 4 each, then capped by the remaining per-source
      // limit.
      var amountPerSource = amount / sourcesCount;
      if (amountPerSource * sourcesCount < amount)
      {
        amountPerSource += 1;
      }
      amountPerSource = UnityEngine.Mathf.Min(amountPerSource, maxAmountPerSource);

      return amountPerSource;
    }

    public static float SplitIntoSources<TSource>(
      IEnumerable<TSource> sources,
      Func<TSource, bool> validation,
      Func<TSource, float, float> partialFuncWithRest,
      float amount,
      float maxAmountPerSource = float.MaxValue)
    {
      var sourcesList = sources.Where(validation).ToList();

      // The float variant splits without rounding up and uses tolerances; a share at or under
      // 0.0001 ends the loop rather than cycling on tiny amounts.
      while (sourcesList.Count > 0 && amount > 0.001f && maxAmountPerSource > 0.0001f)
      {
        var sourcesCount = sourcesList.Count;
        var amountPerSource = CalculateAmountPerSource(amount, sourcesCount, maxAmountPerSource);
        maxAmountPerSource -= amountPerSource;

        if (amountPerSource > 0.0001f)
        {
          for (int i = sourcesCount - 1; i >= 0 && amount > 0; i--)
          {
            var source = sourcesList[i];
            if (validation(source))
            {
              amount += partialFuncWithRest(source, amountPerSource);
              amount -= amountPerSource;
            }

            if (!validation(source))
            {
              sourcesList.RemoveAt(i);
            }
          }
        }
        else
        {
          break;
        }
      }

      return amount;
    }

    private static float CalculateAmountPerSource(float amount, int sourcesCount, float maxAmountPerSource)
    {
      var amountPerSource = amount / sourcesCount;
      amountPerSource = UnityEngine.Mathf.Min(amountPerSource, maxAmountPerSource);

      return amountPerSource;
    }
  }

}
