/*
 * Shows a fixed list row that sends the player to the platform's achievements screen. Initialize
 * only sets the two icons. The click handler is attached in OnEnable and removed in OnDisable, so
 * a disabled row reacts to no clicks. When the game-center manager reports itself active, a click
 * opens its achievements view; otherwise a one-button message dialog says the player is not signed
 * in.
 */
using UnityEngine;

public class AchievementsTutorialListItem : BaseListItem
{   
   public tk2dSlicedSprite bgSprite;
   public UpDownDisabledButton achievementsButton;
   public tk2dSprite achievementTutorialIconSprite;
   public tk2dSprite achievementTutorialButtonIconSprite;

   void OnEnable()
   {
      achievementsButton.uiItem.OnClick += HandleAchievementsButtonClicked;
   }

   void OnDisable()
   {
      achievementsButton.uiItem.OnClick -= HandleAchievementsButtonClicked;
   }

   private void HandleAchievementsButtonClicked()
   {
      if (GameCenterManagerBase.manager.gameCenterActive)
      {
         GameCenterManagerBase.manager.ShowAchievements();
      }
      else
      {
         var dataMessageOneButton = new DialogDataMessageOneButton(L.Get("NotSignedInGoogleGamesAchievements"), UiTransitionType.Grow);
         Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>("Achievements button pressed - not signed in Google Play Games", dataMessageOneButton);
      }
   }

   public void Initialize()
   {
      achievementTutorialIconSprite.SetSprite("tutorial_icon_achievements_google_play");
      achievementTutorialButtonIconSprite.SetSprite("settings_icon_achievements_google_play");
   }

   public override float GetWidth()
   {
      return bgSprite.dimensions.x * transform.localScale.x;
   }

   public override float GetHeight()
   {
      return bgSprite.dimensions.y * transform.localScale.y;
   }

   public override void RefreshUi()
   {
   }
}
