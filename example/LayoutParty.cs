// Part of the console example that plays Unity's part: the layouts of the party scenes
// (party, party-offer, party-unit), as their scene files would hold them.
using System;
using UnityEngine;
using UnityEngine.UI;
using MbScene;

namespace Example
{
	/// <summary>
	/// Builds the party, party-offer and party-unit scenes, registered as lambdas. Unit and Param
	/// lay out a unit's paper for both the list and the detail view.
	/// </summary>
	public static class LayoutParty
	{
		public static void Register ()
		{
			// パーティ: ユニット一覧
			Engine.RegisterScene ("Resources/scene/party", () => {
				Build.Common ();
				GameObject goCanvas = Build.Go (null, "ui-canvas");
				Build.MenuLeft (goCanvas);
				Build.Paper (goCanvas, "paper/title", "パーティ");
				for (int i = 1; i <= 5; i++) {
					// bExp is false, so the list's papers have no param-exp. Their labels run from
					// ユニット1 through ユニット5.
					Unit (goCanvas, "paper/unit0" + i, "ユニット" + i, false);
					// Go finds the unit paper just made and adds the Button that the Bind calls
					// below read through GetComponent.
					Build.Go (goCanvas, "paper/unit0" + i, typeof (Button));
				}
				Build.Flower (goCanvas, "menu/button-offer", "求人を出す");

				SceneParty gm = Build.Go (null, "gm", typeof (SceneParty)).GetComponent<SceneParty> ();
				Build.Bind (goCanvas, "paper/unit01", gm.OnClickUnit01);
				Build.Bind (goCanvas, "paper/unit02", gm.OnClickUnit02);
				Build.Bind (goCanvas, "paper/unit03", gm.OnClickUnit03);
				Build.Bind (goCanvas, "paper/unit04", gm.OnClickUnit04);
				Build.Bind (goCanvas, "paper/unit05", gm.OnClickUnit05);
				Build.Bind (goCanvas, "menu/button-offer", gm.OnClickOffer);
			});

			// 求人
			Engine.RegisterScene ("Resources/scene/party-offer", () => {
				Build.Common ();
				GameObject goCanvas = Build.Go (null, "ui-canvas");
				Build.MenuLeft (goCanvas);
				Build.Paper (goCanvas, "paper/title", "求人を出す（1人 3,000 オース）");
				Build.Paper (goCanvas, "paper/money");
				Build.Paper (goCanvas, "paper/name", "名前（8文字以内）");
				// The InputField goes on a child of paper/name, beside the Paper's own text child.
				Build.Go (goCanvas, "paper/name/input", typeof (InputField));
				GameObject goSex = Build.Paper (goCanvas, "paper/sex", "性別").gameObject;
				// An empty handler: the toggles carry only their on state, with toggle-male on
				// first.
				Build.Toggles (goSex, new string[] { "toggle-male", "toggle-female" }, () => { });
				Build.Text (goSex, "toggle-male/Label", "男性");
				Build.Text (goSex, "toggle-female/Label", "女性");
				Build.Flower (goCanvas, "menu/button-auto", "おまかせ入力");
				Build.Flower (goCanvas, "menu/button-ok", "OK");

				ScenePartyOffer gm = Build.Go (null, "gm", typeof (ScenePartyOffer)).GetComponent<ScenePartyOffer> ();
				Build.Bind (goCanvas, "menu/button-auto", gm.OnClickAuto);
				Build.Bind (goCanvas, "menu/button-ok", gm.OnClickOK);
			});

			// ユニット詳細
			Engine.RegisterScene ("Resources/scene/party-unit", () => {
				Build.Common ();
				GameObject goCanvas = Build.Go (null, "ui-canvas");
				Build.MenuLeft (goCanvas);
				Build.Paper (goCanvas, "paper/title", "ユニット詳細");
				// bExp is true here, which adds param-exp, the one field the detail view has
				// beyond the list.
				Unit (goCanvas, "paper/unit", "ユニット", true);
				Build.Paper (goCanvas, "paper/skill");
				Build.Text (goCanvas, "paper/skill/label", "スキル");
				Build.Flower (goCanvas, "menu/button-lost", "解雇する");
				Build.Flower (goCanvas, "menu/button-back", "戻る");

				ScenePartyUnit gm = Build.Go (null, "gm", typeof (ScenePartyUnit)).GetComponent<ScenePartyUnit> ();
				Build.Bind (goCanvas, "menu/button-lost", gm.OnClickLost);
				Build.Bind (goCanvas, "menu/button-back", gm.OnClickBack);
			});
		}

		// A unit's paper: text-name and param-*/label, param-*/value
		static void Unit (GameObject goCanvas, string sPath, string sText, bool bExp)
		{
			// sText goes into the Paper's text child. text-name is a separate Text left empty.
			GameObject go = Build.Paper (goCanvas, sPath, sText).gameObject;
			Build.Text (go, "text-name");
			Param (go, "param-lv", "Lv/伸びしろ");
			if (bExp) {
				Param (go, "param-exp", "経験値");
			}
			Param (go, "param-pp", "身体(PP)");
			Param (go, "param-mp", "精神(MP)");
		}

		/// <summary>
		/// Makes sPath/label holding sLabel and an empty sPath/value, e.g. param-pp/label reading
		/// 身体(PP) beside param-pp/value.
		/// </summary>
		static void Param (GameObject go, string sPath, string sLabel)
		{
			Build.Text (go, sPath + "/label", sLabel);
			Build.Text (go, sPath + "/value");
		}
	}
}
