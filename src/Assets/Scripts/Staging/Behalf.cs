using UnityEngine;
using System;
using DG.Tweening;

namespace MbStaging
{
//
// 代理人
//
public class Behalf : MonoBehaviour
{
  public Animator animator { get; private set; }
  public LineRenderer line { get; private set; }
  public GameObject goLine { get; private set; }
  /// <summary>
  /// Resting point for the moving states: the line loop either jitters around it or snaps back to
  /// it.
  /// </summary>
  public Vector3 homePosition { get; set; }
  
  public Vector3 localPosition {
    get { return this.gameObject.transform.localPosition; }
    set { this.gameObject.transform.localPosition = value; }
  }

  /// <summary>
  /// Current pose name. StartGumLine's loop reads it on every tick to decide how to move and where
  /// the line starts. An unknown or empty value hides the line.
  /// </summary>
  string      sState = string.Empty;
  /// <summary>
  /// Trigger fired by the Moveup, MoveupEvent and End poses; ChangeImageB and ChangeImageM replace
  /// it.
  /// </summary>
  string      sTriggerMoveUp = "goto-moveup";

  void Start () {
  }

  void Update () {
  }

  public void Init() {
    animator = this.gameObject.transform.Find("img").GetComponent<Animator>();
    // Found by absolute path at the scene root; when the object is absent, line stays null.
    goLine = GameObject.Find("/gum-line");
    if (goLine != null) {
      line = goLine.GetComponent<LineRenderer>();
    }
  }

  public void ChangeASetIdle() {
    localPosition = new Vector3(-86f, 114f, 0f);
    this.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
    animator.SetTrigger("goto-idle");
  }

  public void ChangeASetWin() {
    localPosition = new Vector3(-86f, 114f, 0f);
    this.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
    animator.SetTrigger("goto-win");
  }

  public void ChangeASetTPose() {
    localPosition = new Vector3(-86f, 114f, 0f);
    this.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
    animator.SetTrigger("goto-tpose");
  }

  public void ChangeASetStartMovedown(Util.Delegate.NoArg cb) {
    sState = "StartMovedown";
    localPosition = new Vector3(-86f, 114f, 0f);
    this.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
    animator.SetTrigger("goto-movedown");
    StartGumLine(0.05f);
    Sequence sequence = DOTween.Sequence();
    // This world-Y drop is not part of the sequence. It runs alongside the 2 second rotation, so
    // cb fires when the rotation ends, about 0.7 seconds after the drop finishes.
    this.gameObject.transform.DOMoveY(-750f, 1.3f).SetEase(Ease.InCubic);
    sequence.Append(this.gameObject.transform.DORotate(new Vector3(0, 0, -120f), 2f));
    sequence.AppendCallback(() => {
      cb();
    });
    sequence.Play();
  }

  public void ChangeASetMovedown() {
    sState = "Movedown";
    localPosition = new Vector3(-86f, 147f, 0f);
    homePosition = localPosition;
    this.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
    animator.SetTrigger("goto-movedown");
    // A 0.05 second tick gives fast jitter around homePosition. The Event variants use 0.5 seconds
    // and hold still.
    StartGumLine(0.05f);
  }

  public void ChangeASetMovedownEvent() {
    sState = "MovedownEvent";
    localPosition = new Vector3(-86f, 147f, 0f);
    homePosition = localPosition;
    this.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
    animator.SetTrigger("goto-movedown");
    StartGumLine(0.5f);
  }

  public void ChangeASetMoveup() {
    sState = "Moveup";
    localPosition = new Vector3(-86f, 147f, 0f);
    homePosition = localPosition;
    this.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
    animator.SetTrigger(sTriggerMoveUp);
    StartGumLine(0.05f);
  }

  public void ChangeASetMoveupEvent() {
    sState = "MoveupEvent";
    localPosition = new Vector3(-86f, 147f, 0f);
    homePosition = localPosition;
    this.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
    animator.SetTrigger(sTriggerMoveUp);
    StartGumLine(0.5f);
  }

  public void ChangeASetHide() {
    sState = string.Empty;
    // Clearing the state leaves both line endpoints at zero, so the next tick hides the line while
    // the loop keeps running.
    localPosition = new Vector3(0f, 834f, 0f);
  }

  public void ChangeASetGetAntiquity(float fX, Util.Delegate.NoArg cb01, Util.Delegate.NoArg cb02) {
    sState = "GetAntiquity";
    localPosition = new Vector3(fX, 834f, 0f);
    this.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 180f);
    animator.SetTrigger("goto-movedown");
    StartGumLine(0.05f);
    // Drops in world Y to -164 and calls cb01. It then climbs back to 834 with the fixed
    // "goto-moveup" trigger rather than sTriggerMoveUp, and calls cb02.
    this.gameObject.transform.DOMoveY(-164f, 1f).SetEase(Ease.OutCubic).OnComplete(() => {
      cb01();
      animator.SetTrigger("goto-moveup");
      this.gameObject.transform.DOMoveY(834f, 1f).SetEase(Ease.InCubic).OnComplete(() => {
        cb02();
      });
    });
  }

  public void ChangeASetEnd(Util.Delegate.NoArg cb) {
    sState = "End";
    localPosition = new Vector3(-136f, -570f, 0f);
    this.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 160f);
    animator.SetTrigger(sTriggerMoveUp);
    StartGumLine(0.05f);
    Sequence sequence;
    sequence = DOTween.Sequence();
    // Bounces with shrinking depth: lows of -400, -300, -200 and -100 in world Y, with peaks near
    // 50 to 55 and a sound after each low.
    sequence.AppendInterval(0.5f);
    sequence.Append(this.gameObject.transform.DOMoveY(50f, 1f).SetEase(Ease.OutCubic));
    sequence.Append(this.gameObject.transform.DOMoveY(-400f, 1f).SetEase(Ease.InOutCubic));
    sequence.AppendCallback(() => {
      Sound.Instance.Play("se012");
    });
    sequence.Append(this.gameObject.transform.DOMoveY(55f, 1f).SetEase(Ease.InOutCubic));
    sequence.Append(this.gameObject.transform.DOMoveY(-300f, 1f).SetEase(Ease.InOutCubic));
    sequence.AppendCallback(() => {
      Sound.Instance.Play("se012");
    });
    sequence.Append(this.gameObject.transform.DOMoveY(55f, 1f).SetEase(Ease.InOutCubic));
    sequence.Append(this.gameObject.transform.DOMoveY(-200f, 1f).SetEase(Ease.InOutCubic));
    sequence.AppendCallback(() => {
      Sound.Instance.Play("se012");
    });
    sequence.Append(this.gameObject.transform.DOMoveY(55f, 1f).SetEase(Ease.InOutCubic));
    sequence.Append(this.gameObject.transform.DOMoveY(-100f, 1f).SetEase(Ease.InOutCubic));
    sequence.AppendCallback(() => {
      Sound.Instance.Play("se012");
    });
    // Started from a callback, so the endless bob between -100 and 55 begins only after the finite
    // bounces end.
    sequence.AppendCallback(() => {
      Sequence sequenceX;
      sequenceX = DOTween.Sequence();
      sequenceX.Append(this.gameObject.transform.DOMoveY(55f, 1f).SetEase(Ease.InOutCubic));
      sequenceX.Append(this.gameObject.transform.DOMoveY(-100f, 1f).SetEase(Ease.InOutCubic));
      sequenceX.AppendCallback(() => {
        Sound.Instance.Play("se012");
      });
      sequenceX.SetLoops(-1);
      sequenceX.Play();
    });
    sequence.Play();
    Sequence sequence2;
    sequence2 = DOTween.Sequence();
    // Runs in parallel with the vertical bounce and never ends. Every 0.8 seconds it swings
    // between x -136 and -36 while tilting between 160 and 200 degrees.
    sequence2.Append(this.gameObject.transform.DOMoveX(-36f, 0.8f).SetEase(Ease.InOutCubic));
    sequence2.Join(this.gameObject.transform.DORotate(new Vector3(0, 0, 200f), 0.8f));
    sequence2.Append(this.gameObject.transform.DOMoveX(-136f, 0.8f).SetEase(Ease.InOutCubic));
    sequence2.Join(this.gameObject.transform.DORotate(new Vector3(0, 0, 160f), 0.8f));
    sequence2.SetLoops(-1);
    sequence2.Play();
  }

  public void ChangeASetGhost(Util.Delegate.NoArg cb) {
    sState = "Ghost";
    localPosition = new Vector3(-166f, -500f, 0f);
    this.gameObject.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
    animator.SetTrigger("goto-ghost");
    SpriteRenderer sprite = this.gameObject.transform.Find("img").GetComponent<SpriteRenderer>();
    // A zero-duration fade makes the sprite transparent at once, before the 4 second fade-in.
    sprite.DOFade(0f, 0f);
    sprite.DOFade(1f, 4f);
    // Rises slowly over 10 seconds while the looping sequence below sways it between x -166 and
    // -6, with 0.2 second pauses.
    this.gameObject.transform.DOMoveY(556f, 10f);
    Sequence sequence;
    sequence = DOTween.Sequence();
    sequence.AppendInterval(0.2f);
    sequence.Append(this.gameObject.transform.DOMoveX(-6f, 1.2f).SetEase(Ease.InOutCubic));
    sequence.AppendInterval(0.2f);
    sequence.Append(this.gameObject.transform.DOMoveX(-166f, 1.2f).SetEase(Ease.InOutCubic));

    sequence.SetLoops(-1);
    sequence.Play();
  }

  public void ChangeImageB() {
    // Fires at once, and later Moveup, MoveupEvent and End calls use this trigger too.
    sTriggerMoveUp = "goto-moveupB";
    animator.SetTrigger(sTriggerMoveUp);
  }

  public void ChangeImageM() {
    sTriggerMoveUp = "goto-moveupBM";
    animator.SetTrigger(sTriggerMoveUp);
  }

  //
  // 共通関数
  //

  public void GotoDark() {
    SpriteRenderer sprite = this.gameObject.transform.Find("img").GetComponent<SpriteRenderer>();
    // Tints the sprite toward dark grey over one second.
    sprite.DOColor(new Color(0.2f, 0.2f, 0.2f), 1.0f);
  }

  //破棄される際に、シーケンスを解体
  void OnDestroy() {
    if (sequenceGumLine != null) {
      sequenceGumLine.Kill();
    }
  }

  Sequence sequenceGumLine;
  public void StartGumLine(float fInterval) {
    // Killing the previous loop keeps only one line updater running when poses change.
    if (sequenceGumLine != null) {
      sequenceGumLine.Kill();
    }
    sequenceGumLine = DOTween.Sequence();
    sequenceGumLine.AppendCallback(() => {
      // Movedown and Moveup jitter up to 5 units around homePosition on each tick; the Event
      // states pin it there.
      if (sState == "Movedown" || sState == "Moveup") {
        localPosition = new Vector3(homePosition.x + UnityEngine.Random.value * 10f - 5, homePosition.y + UnityEngine.Random.value * 10f - 5, 0f);
      } else if (sState == "MovedownEvent" || sState == "MoveupEvent") {
        localPosition = homePosition;
      }
      Vector3 v3From = new Vector3(0, 0, 0);
      Vector3 v3To = new Vector3(0, 0, 0);
      // StartMovedown and End draw from the fixed idle spot (-86, 114). The vertical states and
      // GetAntiquity draw straight down from y 640 above the character. Any other state leaves
      // both ends at zero.
      if (sState == "StartMovedown" || sState == "End") {
        v3From = new Vector3(-86f, 114f, 0f);
        v3To = localPosition;
      } else if (sState == "Movedown" || sState == "Moveup" || sState == "MovedownEvent" || sState == "MoveupEvent" || sState == "GetAntiquity") {
        v3From = new Vector3(localPosition.x, 640f, 0f);
        v3To = localPosition;
      }
      if (line != null && v3From != v3To) {
        // The segment count comes from the sum of the x and y offsets. For Movedown from (-86,
        // 640) to about (-86, 147), that sum is about -493, whose absolute value is over 100. So
        // five vertices are used, and the middle three get up to 10 units of random offset.
        float fValue = Mathf.Abs((v3To.x - v3From.x) + (v3To.y - v3From.y));
        int iMaxVertex = (fValue < 100f) ? 2 : 5;
        goLine.SetActive(true);
        line.SetVertexCount(iMaxVertex);
        line.SetPosition(0, v3From);
        for (int i = 1; i < iMaxVertex - 1; i++) {
          Vector3 v3Mi = new Vector3((v3To.x - v3From.x) / (iMaxVertex - 1) * i + v3From.x + UnityEngine.Random.value * 20f - 10, (v3To.y - v3From.y) / (iMaxVertex - 1) * i + v3From.y + UnityEngine.Random.value * 20f - 10f, 0f);
          line.SetPosition(i, v3Mi);
        }
        line.SetPosition(iMaxVertex - 1, v3To);
      } else {
        goLine.SetActive(false);
      }
    });
    // The wait after each redraw sets the tick rate: the callback repeats every fInterval seconds
    // until the sequence is killed.
    sequenceGumLine.AppendInterval(fInterval);


    sequenceGumLine.SetLoops(-1);
    sequenceGumLine.Play();
  }
}

}
