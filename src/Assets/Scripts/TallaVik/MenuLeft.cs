/*
 * Controls the left-side menu. It finds child buttons by the prefix "button-leftmenu-" plus a key,
 * and either nudges one back and forth or hides it. It also routes each button's click to a scene
 * change: every click handler finds the "gm" object's SceneBase and asks it to load a fixed scene
 * path. The money button is hidden when the menu starts.
 */
using UnityEngine;
using DG.Tweening;
using MbScene;

namespace TallaVik
{
public class MenuLeft : MonoBehaviour
{
  void Start () {
    this.gameObject.transform.Find("button-leftmenu-money").gameObject.SetActive(false);
  }

  void Update () {
  }

  public void SetActive(string s) {
    // A key that matches no child finds nothing, and the call does nothing; SetDisable behaves the
    // same way.
    Transform tButton = this.gameObject.transform.Find("button-leftmenu-" + s);
    GameObject goButton = (tButton != null) ? tButton.gameObject : null;
    if (goButton != null) {
      Vector3 v3LocalPosition = goButton.transform.localPosition;
      Sequence sequence;
      sequence = DOTween.Sequence();
      // Slides 50 units right in half a second and back to the position captured at call time,
      // repeating forever.
      sequence.Append(goButton.transform.DOLocalMoveX(v3LocalPosition.x + 50f, 0.5f).SetEase(Ease.OutCubic));
      sequence.Append(goButton.transform.DOLocalMoveX(v3LocalPosition.x, 0.5f).SetEase(Ease.InCubic));
      sequence.SetLoops(-1);
      sequence.Play();
    }
  }

  public void SetDisable(string s) {
    Transform tButton = this.gameObject.transform.Find("button-leftmenu-" + s);
    GameObject goButton = (tButton != null) ? tButton.gameObject : null;
    if (goButton != null) {
      goButton.SetActive(false);
    }
  }

  //
  // ボタンが押された時のコールバック
  //

  public void OnClickParty() {
    SceneBase scene = GameObject.Find("gm").GetComponent<SceneBase>();
    scene.ChangeScene("Resources/scene/party");
  }

  public void OnClickJump() {
    // Unlike the other handlers, this one calls Game.Jump.InitParam before the scene change.
    Game.Jump.InitParam();
    SceneBase scene = GameObject.Find("gm").GetComponent<SceneBase>();
    scene.ChangeScene("Resources/scene/jump");
  }

  public void OnClickShop() {
    SceneBase scene = GameObject.Find("gm").GetComponent<SceneBase>();
    scene.ChangeScene("Resources/scene/shop");
  }

  public void OnClickMoney() {
    SceneBase scene = GameObject.Find("gm").GetComponent<SceneBase>();
    scene.ChangeScene("Resources/scene/money");
  }

  public void OnClickCollection() {
    SceneBase scene = GameObject.Find("gm").GetComponent<SceneBase>();
    scene.ChangeScene("Resources/scene/collection-spchar");
  }

  public void OnClickConfig() {
    SceneBase scene = GameObject.Find("gm").GetComponent<SceneBase>();
    scene.ChangeScene("Resources/scene/config");
  }

}

}
