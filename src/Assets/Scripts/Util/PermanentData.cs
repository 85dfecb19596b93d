using System.IO;
using System.Text;
using UnityEngine;

namespace Util
{
	// Application.persistentDataPath 以下のファイルに JSON で保存する
	public class PermanentData
	{
		string sPath;


		// コンストラクタ（path は persistentDataPath からの相対パス）
		public PermanentData (string path)
		{
			this.sPath = path;
		}


		string FullPath {
			get {
				return Path.Combine (Application.persistentDataPath, sPath);
			}
		}


		/// <summary>
		/// obj を JSON にして書く（フォルダが無ければ作る）
		/// </summary>
		public void Write <T> (T obj)
		{
			string sFull = FullPath;
			string sDir = Path.GetDirectoryName (sFull);

			if (!string.IsNullOrEmpty (sDir)) {
				Directory.CreateDirectory (sDir);
			}

			// new UTF8Encoding(false) writes no byte order mark.
			File.WriteAllText (sFull, JsonUtility.ToJson (obj), new UTF8Encoding (false));
		}

		/// <summary>
		/// 保存された JSON で obj を上書きする
		/// </summary>
		public void ReadOverwrite <T> (T obj)
		{
			// Throws if the file is missing, so check IsExists first.
			string sText = File.ReadAllText (FullPath, Encoding.UTF8);

			// Fields absent from the JSON keep the values obj already has.
			JsonUtility.FromJsonOverwrite (sText, obj);
		}

		public bool IsExists ()
		{
			return File.Exists (FullPath);
		}

		public void Delete ()
		{
			File.Delete (FullPath);
		}
	}
}
