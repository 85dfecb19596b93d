/*
 * Creates the root gm-singleton object from a Resources prefab when it is missing, then
 * initialises its Master, UserData and Sound components.
 */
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
        GameObject goInstance = UnityEngine.Object.Instantiate( oFab, new Vector3( 0f, 0f, 0f ), Quaternion.identity );
        // Dropping the (Clone) suffix lets the next root Find match, so no second copy is made.
        goInstance.name = "gm-singleton";
        goInstance.GetComponent<Master>().Init();
        goInstance.GetComponent<UserData>().Init();
        goInstance.GetComponent<Sound>().Init();
      }
    }
  }
}
