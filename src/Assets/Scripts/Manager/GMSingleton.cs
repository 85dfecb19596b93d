using System;
using UnityEngine;
using Game;

namespace Gm
{
  public class GMSingleton
  {
    public static void CreateIfNotExists()
    {
      GameObject oGo = GameObject.Find( "/gm-singleton" );
      if ( oGo == null )
      {
        GameObject oFab = ( GameObject )Resources.Load( "prefab/gm/gm-singleton" );
        GameObject goInstns = UnityEngine.Object.Instantiate( oFab, new Vector3( 0f, 0f, 0f ), Quaternion.identity ) as GameObject;
        goInstns.name = "gm-singleton";
        goInstns.GetComponent<Master>().Init();
        goInstns.GetComponent<UserData>().Init();
        goInstns.GetComponent<Sound>().Init();
      }
    }
  }
}
