/*
 * Computes the Levenshtein edit distance between two strings with a full dynamic-programming
 * table.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Cult
{
	[Obsolete]
	public class TranslationsToolOld : MonoBehaviour
	{
		public static int ComputeLevenshteinDistance(string s, string t)
		{
			int n = s.Length;
			int m = t.Length;
			var matrix = new int[n + 1, m + 1];
			if (n == 0)
			{
				return m;
			}

			if (m == 0)
			{
				return n;
			}

			for (int k = 0; k <= n; matrix[k, 0] = k++)
			{
			}

			for (int l = 0; l <= m; matrix[0, l] = l++)
			{
			}

			for (int j = 1; j <= n; j++)
			{
				for (int k = 1; k <= m; k++)
				{
					// Each cell is the cheapest of a deletion, an insertion or a substitution.
					// "cat" to "cut" gives 1, and "abc" to "" returns 3 early.
					int cost = (t[k - 1] == s[j - 1]) ? 0 : 1;
					matrix[j, k] = Math.Min(
						Math.Min(matrix[j - 1, k] + 1, matrix[j, k - 1] + 1),
						matrix[j - 1, k - 1] + cost);
				}
			}

			return matrix[n, m];
		}
	}
}
