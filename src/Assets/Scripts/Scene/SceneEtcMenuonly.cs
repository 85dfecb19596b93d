/*
 * A scene with no logic of its own: it ensures the gm-singleton exists, then runs the shared
 * StartScene setup.
 */
using UnityEngine;
using DataMaster;
using TallaVik;
using Game;
using DG.Tweening;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace MbScene
{
  [System.Serializable]
  public class SceneEtcMenuonly : SceneBase
  {
    void Start()
    {
      Gm.GMSingleton.CreateIfNotExists();
      StartScene();
    }
    void Update()
    {
    }
  }
}
