/*
 * Sets the children halo01 and halo02 spinning forever in opposite directions, one full turn every
 * five seconds.
 */
using DG.Tweening;
using UnityEngine;

namespace MbEffect
{
  public class EffectHalo : MonoBehaviour
  {
    void Start()
    {
      GameObject go01 = this.gameObject.transform.Find( "halo01" ).gameObject;
      // FastBeyond360 makes a 360 degree target a full turn, and SetLoops(-1) repeats it
      // endlessly.
      go01.transform.DORotate( new Vector3( 0, 0, 360 ), 5f, RotateMode.FastBeyond360 ).SetEase( Ease.Linear ).SetLoops( -1 );

      GameObject go02 = this.gameObject.transform.Find( "halo02" ).gameObject;
      go02.transform.DORotate( new Vector3( 0, 0, -360 ), 5f, RotateMode.FastBeyond360 ).SetEase( Ease.Linear ).SetLoops( -1 );
    }

    void Update()
    {
    }
  }
}
