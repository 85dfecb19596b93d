/*
 * Animates a flower-style UI button. Its child "Image" spins periodically while the Button is
 * enabled, pops in scale with a sound on click, and fades its CanvasGroup when touch is toggled.
 * Start builds the spin sequence, Update plays or pauses it each frame from the enabled flag, and
 * SetTouchAction changes that flag.
 */
using UnityEngine;
using MbStaging;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using DG.Tweening;

namespace TallaVik
{
public class ButtonFlower : MonoBehaviour
{
  Text oText;
  Button oButton;
  CanvasGroup oCG;
  Sequence oSequence;

  //
  // 外部公開プロパティ
  //
  public string text {
    // Finds the child Text on first use, so the label can be read or set before Start runs.
    get {
      if (oText == null) {
        oText = this.gameObject.transform.Find("Text").GetComponent<Text>();
      }
      return oText.text;
    }
    set {
      if (oText == null) {
        oText = this.gameObject.transform.Find("Text").GetComponent<Text>();
      }
      oText.text = value;
    }
  }

  void Start () {
    oText = this.gameObject.transform.Find("Text").GetComponent<Text>();
    oCG = this.gameObject.GetComponent<CanvasGroup>();
    oButton = this.gameObject.GetComponent<Button>();
    oButton.onClick.AddListener(Clicked);
    oSequence = DOTween.Sequence();
    // One full turn in a second, then a three second rest, looped forever.
    oSequence.Append(this.gameObject.transform.Find("Image").transform.DORotate(new Vector3(0f, 0f, 360f), 1.0f, RotateMode.FastBeyond360));
    oSequence.AppendInterval(3.0f);
    oSequence.SetLoops(-1);
    oSequence.Play();
  }

  void Update () {
    if (oButton.enabled) {
      // ボタンが押せる状態ならアニメ再生
      oSequence.Play();
    }
    else {
      // 押せない状態ならストップ
      oSequence.Pause();
    }
  }

  void Clicked() {
    Sequence sequence = DOTween.Sequence();
    sequence.Append(this.gameObject.transform.Find("Image").transform.DOScale(1.5f, 0.2f));
    sequence.Append(this.gameObject.transform.Find("Image").transform.DOScale(1.0f, 0.4f));
    sequence.Play();
    Sound.Instance.Play("se003");
  }

  public void SetTouchAction(bool b) {
    oButton.enabled = b;
    // A disabled button fades to 40 percent opacity; enabling it fades back to full, both over 0.3
    // seconds.
    float fTo = b ? 1.0f : 0.4f;
    float fDuation = 0.3f;
    oCG.DOFade(fTo, fDuation);
  }

}

}
