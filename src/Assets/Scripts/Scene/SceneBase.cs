/*
 * Shared scene lifecycle. StartScene registers the scene in UserData, saves, and fades out a
 * FadeCanvas if one exists. ChangeScene fades in when the canvas exists, then calls EndScene,
 * loads the new scene and records its name in UserData.
 */
using UnityEngine;
using TallaVik;
using Game;
using UnityEngine.SceneManagement;

namespace MbScene
{
  [System.Serializable]
  public class SceneBase : MonoBehaviour
  {
    // ====================
    // シーン遷移
    // ====================
    public void ChangeScene( string sScene )
    {
      GameObject oGoFade = GameObject.Find( "/FadeCanvas" );
      if ( oGoFade == null )
      {
        // Without a FadeCanvas the switch happens at once; otherwise the same three steps run in
        // the callback passed to FadeIn.
        EndScene();
        SceneManager.LoadScene( sScene );
        Util.SingletonMonoBehaviour<UserData>.Instance.sScene = sScene;
      }
      else
      {
        oGoFade.GetComponent<Fade>().FadeIn( Param.TRANSITION_DURATION, () =>
         {
           EndScene();
           SceneManager.LoadScene( sScene );
           Util.SingletonMonoBehaviour<UserData>.Instance.sScene = sScene;
         } );
      }
    }
    protected void StartScene()
    {
      // Registering here lets other code reach the current scene through UserData.oScene, as
      // SceneConfig's title button does.
      Util.SingletonMonoBehaviour<UserData>.Instance.oScene = this;
      Util.SingletonMonoBehaviour<UserData>.Instance.Save();

      GameObject oGoFade = GameObject.Find( "/FadeCanvas" );
      if ( oGoFade == null )
        return;

      Fade oFade = oGoFade.GetComponent<Fade>();
      oFade.cutoutRange = 1f;
      oFade.FadeOut( Param.TRANSITION_DURATION );
    }
    protected void EndScene()
    {
      Util.Timeline.ClearLink();
    }
  }
}
