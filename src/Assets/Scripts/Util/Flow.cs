/*
 * Counts Pass calls and, on exactly the count-th call, invokes the callback with the key/value
 * pairs gathered so far. Later calls never invoke it again, and a count of 0 never fires.
 */
using System;
using System.Collections;

namespace Util
{
	// count 回 Pass されたら callback を呼ぶ（Pass で渡された値を集める）
	public class Flow
	{
		int nCount;
		int nPassed;
		Hashtable hParam = new Hashtable ();
		Action <Hashtable> callback;


		public Flow (int count, Action <Hashtable> cb)
		{
			this.nCount = count;
			this.nPassed = 0;
			this.callback = cb;
		}


		public void Pass ()
		{
			Pass (null, null);
		}

		public void Pass (object key, object value)
		{
			if (key != null) {
				hParam [key] = value;
			}

			nPassed++;

			if (nPassed == nCount) {
				callback (hParam);
			}
		}
	}
}
