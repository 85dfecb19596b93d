/*
 * Shrinks the camera's viewport rect so the view keeps the gameWidth:gameHeight ratio on any
 * screen, centred, with the leftover screen area outside the view.
 */
using UnityEngine;

namespace MbCamera
{
  public class GameCamera : MonoBehaviour
  {
    public float gameWidth = 1920;
    public float gameHeight = 1080;

    void Start()
    {
      // ゲーム画面のアスペクト比
      float defaultRatio = gameHeight / gameWidth;

      // 実機のアスペクト比
      float aspectRatio = ( float )Screen.height / ( float )Screen.width;

      float rectSize;
      Camera camera = GetComponent<Camera>();

      // レターボックス
      if ( defaultRatio > aspectRatio )
      {
        // Example: a 1920x1080 game on a 2000x1000 screen gives 0.5625 > 0.5, so the width is
        // 0.5/0.5625 ≈ 0.889 and x ≈ 0.056.
        rectSize = aspectRatio / defaultRatio;
        camera.rect = new Rect( 0.5f - rectSize / 2f, 0f, rectSize, 1f );
      }
      // ピラーボックス
      else
      {
        rectSize = defaultRatio / aspectRatio;
        camera.rect = new Rect( 0f, 0.5f - rectSize / 2f, 1f, rectSize );
      }
    }
  }
}
