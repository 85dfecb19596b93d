/*
 * Weighted draws with UnityEngine.Random. Rows with zero or negative weight are skipped, and
 * DerivePR reuses Sum and Pick.
 */
using System.Collections.Generic;

namespace Util
{
	// 確率表からの抽選（UnityEngine.Random）
	public class RandomPR <T> where T : PercentRow
	{
		/// <summary>
		/// 一行を確率（nPercent の合計に対する比）で抽選。行が無い・合計が 0 なら null
		/// </summary>
		public static T Table (params T[] rows)
		{
			int nSum = Sum (rows);

			if (nSum <= 0) {
				return null;
			}

			// The integer Range excludes nSum, so n is 0 to nSum-1, which is what Pick expects.
			return Pick (rows, UnityEngine.Random.Range (0, nSum));
		}

		/// <summary>
		/// n 回抽選（それぞれ独立）
		/// </summary>
		public static List <T> TableMulti (T[] rows, int n)
		{
			List <T> aResult = new List <T> ();

			for (int i = 0; i < n; i++) {
				T o = Table (rows);

				if (o != null) {
					aResult.Add (o);
				}
			}

			return aResult;
		}


		// 確率の合計（負の値は 0 扱い）
		internal static int Sum (T[] rows)
		{
			int nSum = 0;

			foreach (T o in rows) {
				if (o.nPercent > 0) {
					nSum += o.nPercent;
				}
			}

			return nSum;
		}

		// 0 ～ 合計-1 の値 n に当たる行
		internal static T Pick (T[] rows, int n)
		{
			foreach (T o in rows) {
				if (o.nPercent <= 0) {
					continue;
				}

				if (n < o.nPercent) {
					return o;
				}

				// Subtracting each weight walks through the slots. With weights 30 and 70 and n
				// 45: 45-30 gives 15, which is below 70, so the second row is picked.
				n -= o.nPercent;
			}

			return null;
		}
	}
}
