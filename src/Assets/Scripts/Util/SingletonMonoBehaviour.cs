/*
 * Gives each MonoBehaviour type one instance, found lazily when needed. The first instance to wake
 * is kept, and its root object is kept across scene loads. Any later copy destroys its own
 * GameObject.
 */
using UnityEngine;

namespace Util
{
	public class SingletonMonoBehaviour <T> : MonoBehaviour where T : MonoBehaviour
	{
		private static T instance;

		// シーンに一つだけの T（破棄されていたら探し直す）
		public static T Instance
		{
			get {
				if (instance == null) {
					instance = FindObjectOfType <T>();
				}
				return instance;
			}
		}


		// 最初のインスタンスを残し、二つ目以降は自分のオブジェクトを破棄する
		protected virtual void Awake ()
		{
			T self = this as T;

			if (instance == null) {
				instance = self;
			} else if (instance != self) {
				Destroy (gameObject);
				return;
			}

			// シーンをまたいで残す
			DontDestroyOnLoad (transform.root.gameObject);
		}
	}
}
