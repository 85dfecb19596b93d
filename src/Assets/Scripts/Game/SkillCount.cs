/*
 * Tracks the remaining uses of one skill or item by id, looking up its master record in Master on
 * every call. A count of zero blocks use. A negative count never blocks use, and DownCount never
 * lowers it. Refresh sets the count to the master's countMax, or to -1 when the lookup yields
 * null.
 */
using System;
using UnityEngine;
using DataMaster;

namespace Game
{
  [Serializable]
  public class SkillCount : System.ICloneable
  {
    [SerializeField] public string sSkillId = string.Empty;
    [SerializeField] public int nCount = -1;

    public SkillCount( string id, int count )
    {
      sSkillId = id;
      nCount = count;
    }

    public string SkillId { get { return sSkillId; } }
    public int Count { get { return nCount; } }

    public DataMaster.Skill GetMaster()
    {
      // Ids starting with skill- read the Skill table, and all other ids read the Item table, cast
      // to Skill.
      if ( sSkillId.IndexOf( "skill-" ) == 0 )
        return (DataMaster.Skill)Util.SingletonMonoBehaviour<Master>.Instance.Skill[sSkillId];
      else
        return (DataMaster.Skill)Util.SingletonMonoBehaviour<Master>.Instance.Item[sSkillId];
    }
    public int GetCountMax()
    {
      DataMaster.Skill oSkill = GetMaster();
      return ( oSkill == null ) ? -1 : oSkill.countMax;
    }
    public void Refresh()
    {
      nCount = GetCountMax();
    }
    public string GetOnelineStatus()
    {
      DataMaster.Skill oSkill = GetMaster();
      // A negative count shows only the name; a count of 2 appends (残:2).
      return ( oSkill == null ) ? string.Empty : nCount < 0 ? GetMaster().name : GetMaster().name + "(残:" + ( nCount ) + ")";
    }
    /// <summary>
    /// With bMe true this checks use on oneself (target self or all), and with false it checks use
    /// on another unit (other or all); a zero count fails either way.
    /// </summary>
    public bool IsValid( bool bMe )
    {
      DataMaster.Skill oSkill = GetMaster();
      if ( oSkill == null )
        return false;

      // カウンターの制御
      if ( bMe )
      {
        if ( oSkill.target == "self" || oSkill.target == "all" )
        {
          if ( nCount != 0 )
            return true;
        }
      }
      if ( !bMe )
      {
        if ( oSkill.target == "other" || oSkill.target == "all" )
        {
          if ( nCount != 0 )
            return true;
        }
      }

      return false;
    }
    public void DownCount()
    {
      if ( nCount > 0 )
        nCount--;
    }

    #region ICloneable メンバ

    public object Clone()
    {
      return this.MemberwiseClone();
    }

    #endregion
  }
}
