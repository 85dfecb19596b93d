/*
 * Holds a level-scaled integer stat. ReseetByLv eases between nValMin and nValMax by level to get
 * the base value nValD, then copies it into the active value nVal, which AddActiveVal and
 * MulActiveVal adjust. Init and ReseetByLv both reset nVal, so earlier adjustments are discarded.
 * Clone gives a memberwise copy.
 */
using System;
using UnityEngine;
using DG.Tweening;
using DataMaster;

namespace Game
{
  [Serializable]
  public class LvStatus : System.ICloneable
  {
    [SerializeField] public int nVal;
    [SerializeField] public int nValD;
    [SerializeField] public int nValMin;
    [SerializeField] public int nValMax;
    [SerializeField] public string sEasing;

    public LvStatus( int min, int max, string easing = "Linear" )
    {
      nValMin = min;
      nValMax = max;
      sEasing = easing;
    }
    /// <summary>
    /// Min and max are equal, so the stat is the same at every level.
    /// </summary>
    public LvStatus( int min )
    {
      nValMin = min;
      nValMax = min;
      sEasing = "Linear";
    }
    public void Init( int min, int max, string easing, int lv )
    {
      nValMin = min;
      nValMax = max;
      sEasing = easing;

      ReseetByLv( lv );
    }

    public int val
    {
      get { return nVal; }
      set { nVal = value; }
    }
    public int valMin
    {
      get { return nValMin; }
    }
    public int valMax
    {
      get { return nValMax; }
    }
    public string easing
    {
      get { return sEasing; }
    }
    public int valD
    {
      get { return nValD; }
    }

    public void ReseetByLv( int lv )
    {
      // Any easing name other than the three Quad names falls back to linear.
      var easing = sEasing == "InQuad" ? Ease.InQuad : sEasing == "OutQuad" ? Ease.OutQuad : sEasing == "InOutQuad" ? Ease.InOutQuad : Ease.Linear;

      lv = Mathf.Clamp( lv, Param.LV_MIN, Param.LV_MAX );
      // Example: min 10, max 38, linear, level 8 gives f = 7/14 = 0.5 and base 24. At LV_TARGET f
      // is 1 and the base equals nValMax.
      float f = (float)( lv - Param.LV_MIN ) / (float)( Param.LV_TARGET - Param.LV_MIN );

      nValD = (int)System.Math.Floor( DOVirtual.EasedValue( nValMin, nValMax, f, easing ) );
      ResetActiveVal();
    }
    public void ResetActiveVal()
    {
      nVal = nValD;
    }
    public void AddActiveVal( float f )
    {
      // Floor rounds down, so 3 plus -0.5 gives 2.
      nVal = (int)System.Math.Floor( nVal + f );
    }
    public void MulActiveVal( float f )
    {
      nVal = (int)System.Math.Floor( (double)nVal * f );
    }

    #region ICloneable メンバ
    public object Clone()
    {
      return this.MemberwiseClone();
    }
    #endregion
  }
}
