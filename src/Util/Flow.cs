using System;
using System.Collections;

namespace Util
{
	// count 回 Pass されたら一度だけ callback を呼ぶ（Pass で渡された値を集める）
	public class Flow
	{
		int nCount;
		int nPassed;
		bool bDone;
		Hashtable hParam = new Hashtable ();
		Action <Hashtable> callback;


		// コンストラクタ（count が 0 以下なら待つものが無いのですぐ呼ぶ）
		public Flow (int count, Action <Hashtable> cb)
		{
			this.nCount = count;
			this.nPassed = 0;
			this.bDone = false;
			this.callback = cb;

			if (this.nCount <= 0) {
				Done ();
			}
		}


		public void Pass ()
		{
			Pass (null, null);
		}

		public void Pass (object key, object value)
		{
			if (bDone) {
				return;
			}

			if (key != null) {
				hParam [key] = value;
			}

			nPassed++;

			if (nPassed >= nCount) {
				Done ();
			}
		}


		void Done ()
		{
			bDone = true;

			if (callback != null) {
				callback (hParam);
			}
		}
	}
}
