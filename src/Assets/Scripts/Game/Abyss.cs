/*
 * Holds the abyss's run-time state: one layer per master row, in master order, each with its own
 * event counters. It draws the next event for a depth by weighted lottery and spends one use of
 * the event drawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class Abyss
	{
		[SerializeField]
		public string sCurrentLayerName = string.Empty;
		[SerializeField]
		public List<AbyssLayer> aAbyssLayer = new List<AbyssLayer>();


		/// <summary>
		/// マスターから深淵を作る（イベントのカウントは満タン）
		/// </summary>
		public static Abyss Create ()
		{
			var oAbyss = new Abyss();
			foreach(var oMaster in Util.SingletonMonoBehaviour<Master>.Instance.Abyss){
				oAbyss.aAbyssLayer.Add(new AbyssLayer(oMaster));
			}
			return oAbyss;
		}


		//----


		/// <summary>
		/// 深さの層を取得（どの層にも入らなければnull）
		/// </summary>
		public AbyssLayer GetAbyssLayer (int depth)
		{
			foreach(var oAL in this.aAbyssLayer){
				if(oAL.IsInside(depth)){
					return oAL;
				}
			}
			return null;
		}

		/// <summary>
		/// 深さの割合 0～1（層ごとに等分し、層の中は深さに比例）
		/// </summary>
		public float GetAbyssLayerDepthRatio (int depth)
		{
			var nCount = this.aAbyssLayer.Count;
			for(var cx = 0; cx < nCount; cx++){
				var oMaster = this.aAbyssLayer[cx].GetMaster();
				if(depth < oMaster.depthMin){
					return (float)cx / nCount;
				}
				if(depth <= oMaster.depthMax){
					// Example: three layers with the second spanning 10 to 20; depth 15 gives fIn
					// 0.5, so (1 + 0.5) / 3 = 0.5.
					var fIn = (float)(depth - oMaster.depthMin) / (oMaster.depthMax - oMaster.depthMin);
					return (cx + fIn) / nCount;
				}
			}
			return 1f;
		}

		/// <summary>
		/// 次のイベントを抽選（100％の残りはイベントなし）
		/// 使い切ったイベントは除外し、当たったイベントのカウントを減らす
		/// </summary>
		public DataMaster.Event GetNextEvent (int depth, bool isDown)
		{
			var oAL = this.GetAbyssLayer(depth);
			var aPR = new List<Util.PercentRow>();
			var nSum = 0;
			foreach(var oEC in oAL.aEventCount){
				if(oEC.IsValid() == false){
					continue;
				}
				aPR.Add(oEC);
				nSum += oEC.Percent;
			}
			// Rows summing below 100 get a filler row for the rest: events of 30 and 50 leave 20
			// for no event. At 100 or more, no filler row is added.
			if(nSum < 100){
				aPR.Add(new Util.PercentRow(100 - nSum, string.Empty)); // イベントなし
			}

			var oPR = Util.RandomPR<Util.PercentRow>.Table(aPR.ToArray());
			// The filler row is the only row that is not an EventCount, so a null cast means no
			// event, and no count is spent.
			var oHit = oPR as EventCount;
			if(oHit == null){
				return null;
			}

			oHit.DownCount();
			return oHit.GetMaster();
		}

	}
}
