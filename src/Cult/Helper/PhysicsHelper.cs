/*
 * Builds a physics layer bitmask by OR-ing one bit per layer, given as names through
 * LayerMask.NameToLayer or as indices; layers 0 and 8 give 257.
 */
using UnityEngine;

namespace Cult.Helper
{
  public static class PhysicsHelper
  {
    public static int GetLayerMask(params string[] args)
    {
      int mask = 0;

      foreach (var arg in args)
      {
        mask = mask | (1 << LayerMask.NameToLayer(arg));
      }

      return mask;
    }

    public static int GetLayerMask(params int[] args)
    {
      int mask = 0;

      foreach (var arg in args)
      {
        mask = mask | (1 << arg);
      }

      return mask;
    }
  }
}
