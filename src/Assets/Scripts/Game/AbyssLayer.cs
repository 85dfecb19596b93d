/*
 * Keeps one abyss layer's run-time state: only the master id plus one counter per event row. Its
 * depth range and antiquity table are read again from the master row, found by id, on every call.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class AbyssLayer
	{
		[SerializeField]
		public string sAbyssId = string.Empty;
		[SerializeField]
		public List<EventCount> aEventCount = new List<EventCount>();


		// コンストラクタ
		public AbyssLayer (DataMaster.Abyss oMaster)
		{
			this.sAbyssId = oMaster.id;
			foreach(var oRow in oMaster.events){
				// The master count goes in twice, so each counter starts full.
				this.aEventCount.Add(new EventCount(oRow.id, oRow.count, oRow.count, oRow.percent));
			}
		}


		//----


		public DataMaster.Abyss GetMaster ()
		{
			return Util.SingletonMonoBehaviour<Master>.Instance.Abyss.Find(o => o.id == this.sAbyssId);
		}

		/// <summary>
		/// 深さがこの層の中か（depthMin ～ depthMax、両端を含む）
		/// </summary>
		public bool IsInside (int depth)
		{
			var oMaster = this.GetMaster();
			return oMaster.depthMin <= depth && depth <= oMaster.depthMax;
		}

		/// <summary>
		/// この層のランクの遺物のアイテムIDを抽選（無ければ空文字）
		/// </summary>
		public string GetAntiquityItemId (int rank)
		{
			var oMaster = this.GetMaster();
			var aPR = new List<Util.PercentRow>();
			foreach(var oRow in oMaster.antiquities){
				if(oRow.rank == rank){
					// Each matching row weighs 1, so with two rank-2 rows each has the same
					// chance.
					aPR.Add(new Util.PercentRow(1, oRow.id));
				}
			}
			if(aPR.Count == 0){
				return string.Empty;
			}

			return Util.RandomPR<Util.PercentRow>.Table(aPR.ToArray()).value;
		}

	}
}
