/*
 * Spawns a sparkle prefab as a child near this object every fInterval seconds while the object is
 * active. It does this through a DOTween sequence that restarts itself from its own callback.
 * OnDestroy kills the sequence so the loop ends with the object.
 */
using DG.Tweening;
using UnityEngine;

namespace MbProp
{
  public class Antiquity : MonoBehaviour
  {
    public float fInterval = 1f;
    Sequence oSeq;

    void Start()
    {
      // A non-positive interval leaves oSeq null, so nothing spawns and OnDestroy skips the kill.
      if ( fInterval > 0f )
      {
        oSeq = DOTween.Sequence();
        oSeq.AppendInterval( fInterval );
        oSeq.AppendCallback( () =>
        {
          if ( this.gameObject.activeSelf )
          {
            GameObject oFab = ( GameObject )Resources.Load( "prefab/effect/effect-kira" );
            GameObject goInstance = UnityEngine.Object.Instantiate( oFab, new Vector3( 0, 0, 0 ), Quaternion.identity );

            // Each axis is pushed 50 units outward, so 20 becomes 70 and -30 becomes -80, and
            // offsets fall in 50..100 or -100..-50.
            float x = UnityEngine.Random.Range( -50f, 50f );
            x = x > 0 ? x + 50 : x - 50;
            float y = UnityEngine.Random.Range( -50f, 50f );
            y = y > 0 ? y + 50 : y - 50;

            goInstance.transform.SetParent( this.gameObject.transform );
            goInstance.transform.localPosition = new Vector3( x, y, 0 );
            goInstance.transform.localScale = new Vector3( 1, 1, 1 );

            goInstance.GetComponent<SpriteRenderer>().sortingOrder = this.gameObject.GetComponent<SpriteRenderer>().sortingOrder;
          }
          oSeq.Restart();
        } );
        oSeq.Play();
      }
    }

    void Update()
    {
    }

    //破棄される際に、シーケンスを解体
    void OnDestroy()
    {
      if ( oSeq != null )
      {
        oSeq.Kill();
      }
    }
  }
}
