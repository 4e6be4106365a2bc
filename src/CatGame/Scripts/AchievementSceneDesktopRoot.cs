/*
 * Leaves the achievements scene on desktop: a guard flag blocks repeat exits, its back-button
 * handler is removed, and curtains open the desktop title scene.
 */
using CatGame.Scripts.Achievements;
using CatGame.Scripts.Audio;
using Shared.Scripts;
using Shared.Scripts.UI;
using UnityEngine;
using Zenject;

namespace CatGame.Scripts {
  public class AchievementSceneDesktopRoot : AchievementSceneRoot {
    public override void ExitScene() {
      if(_exiting) {
        return;
      }
      _exiting = true;
      _backButtonMgr.Pop(ExitScene);
      _curtains.ChangeScene<CatSceneDesktopRoot>(new CatCurtainsParams { showCatOnOpen = false });
    }
  }
}
