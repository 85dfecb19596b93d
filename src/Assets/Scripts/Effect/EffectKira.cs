/*
 * Plays a one-shot sparkle: the sprite fades in over 0.8 seconds, out over 0.8 seconds, then the
 * object destroys itself.
 */
using DG.Tweening;
using UnityEngine;

namespace MbEffect
{
  public class EffectKira : MonoBehaviour
  {
    void Start()
    {
      SpriteRenderer oSprite = this.gameObject.GetComponent<SpriteRenderer>();

      var oSeq = DOTween.Sequence();
      // The zero-length fade makes the sprite transparent before the fade-in starts.
      oSeq.Append( oSprite.DOFade( 0f, 0f ) );
      oSeq.Append( oSprite.DOFade( 1f, 0.8f ) );
      oSeq.Append( oSprite.DOFade( 0f, 0.8f ) );
      oSeq.AppendCallback( () =>
      {
        GameObject.Destroy( this.gameObject );
      } );
      oSeq.Play();
    }

    void Update()
    {
    }
  }
}
