/*
 * Pairs an event id and a percent weight, both held in the PercentRow base, with a use count and
 * its maximum, and looks up the event's master data by id.
 */
using System;
using UnityEngine;

namespace Game
{
	[Serializable]
	public class EventCount : Util.PercentRow
	{
		[SerializeField]
		public int nCount = -1;
		[SerializeField]
		public int nCountMax = -1;
		

		// コンストラクタ
		public EventCount (string id, int count, int countMax, int percent) : base(percent, id)
		{
			this.nCount = count;
			this.nCountMax = countMax;
		}


		//----


		public string EventId {
			get {
				return this.sValue;
			}
		}

		public int Count {
			get {
				return this.nCount;
			}
		}

		public int CountMax {
			get {
				return this.nCountMax;
			}
		}

		public int Percent {
			get {
				return this.nPercent;
			}
		}


		//----


		public DataMaster.Event GetMaster ()
		{
			return (DataMaster.Event)Util.SingletonMonoBehaviour<Master>.Instance.Event[this.EventId];
		}


		/// <summary>
		/// カウントを回復
		/// </summary>
		public void Refresh ()
		{
			// The count is set to the maximum, so a maximum of -1 restores -1.
			this.nCount = this.CountMax;
		}

		/// <summary>
		/// 使用可能か
		/// </summary>
		public bool IsValid ()
		{
			// Any nonzero count is usable, including -1. DownCount decrements only positive
			// counts, so a count of -1 is never lowered.
			return this.nCount != 0;
		}

		/// <summary>
		/// カウントを減算
		/// </summary>
		public void DownCount ()
		{
			if(this.nCount > 0){
				this.nCount--;
			}
		}

	}
}
