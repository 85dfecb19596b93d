/*
 * A weighted row: nPercent is its weight against the table's total, which does not have to be 100.
 */
using System;
using UnityEngine;

namespace Util
{
	[Serializable]
	public class PercentRow
	{
		[SerializeField]
		public int nPercent;
		[SerializeField]
		public string sValue;


		// コンストラクタ
		public PercentRow (int percent, string value)
		{
			this.nPercent = percent;
			this.sValue = value;
		}


		public string value {
			get {
				return this.sValue;
			}
		}
	}
}
