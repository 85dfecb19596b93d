/*
 * Deterministic counterparts of RandomPR. Each result comes from the first eight bytes of the
 * SHA-256 of the seed, so the same seed and rows always give the same row or number. The weighting
 * is RandomPR's Sum and Pick.
 */
using System.Buffers.Binary;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

namespace Util
{
	// シード文字列から導く抽選：同じシードはどのプロセスでも同じ結果
	// （string.GetHashCode は実行ごとに変わるので SHA-256 を使う）
	public class DerivePR <T> where T : PercentRow
	{
		/// <summary>
		/// シードから一行を確率で決める。行が無い・合計が 0 なら null
		/// </summary>
		public static T Table (string seed, params T[] rows)
		{
			int nSum = RandomPR <T>.Sum (rows);

			if (nSum <= 0) {
				return null;
			}

			// The hash modulo the weight sum picks a slot. With weights 30 and 70, slot 45 falls
			// in the second row.
			return RandomPR <T>.Pick (rows, (int)(Hash (seed) % (ulong)nSum));
		}

		/// <summary>
		/// シードから min ～ max（両端を含む）の整数
		/// </summary>
		public static int Derive (string seed, int min, int max)
		{
			// The range is computed in long, so max - min + 1 stays exact. For example, min 1 and
			// max 6 give a range of 6.
			ulong nRange = (ulong)((long)max - (long)min + 1);

			return (int)((long)min + (long)(Hash (seed) % nRange));
		}

		/// <summary>
		/// シードから重複しない n 行（行が足りなければそれだけ）
		/// </summary>
		public static List <T> TableMultiUniq (string seed, T[] rows, int n)
		{
			List <T> aResult = new List <T> ();
			List <T> aRest = new List <T> (rows);

			for (int i = 0; i < n && aRest.Count > 0; i++) {
				T o = Table (seed + "." + i, aRest.ToArray ());

				if (o == null) {
					break;
				}

				aResult.Add (o);
				aRest.RemoveAll ((T x) => object.ReferenceEquals (x, o));
			}

			return aResult;
		}


		// シード文字列（UTF-8）の SHA-256 の先頭 8 バイト
		private static ulong Hash (string seed)
		{
			byte[] aHash = SHA256.HashData (Encoding.UTF8.GetBytes (seed));

			return BinaryPrimitives.ReadUInt64LittleEndian (aHash);
		}
	}
}
