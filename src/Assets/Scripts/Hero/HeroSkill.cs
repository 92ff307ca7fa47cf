/*
 * Drives one hero skill button through its locked state, activation, an active-duration countdown
 * and a cooldown countdown, and applies or removes the skill's effect on the ClickGame player.
 * Init rebuilds both timers from the UTC timestamps saved in DataHeroSkill, so time spent away
 * counts. HandleApplicationResumed subtracts an elapsed span after a pause, and CustomUpdate ticks
 * both timers each frame. A click stamps timeLastActivated and starts the cooldown at once, so for
 * duration skills the cooldown runs underneath the active time. TriggerSkill adds a delta to a
 * player multiplier and TurnOffSkill subtracts the same delta, so the two must pair up for the
 * player's values to return.
 */
using System;
using UnityEngine;

public class HeroSkill : MonoBehaviour
{
   public tk2dRadialSprite cooldownOverlaySprite;
   public tk2dUIItem uiItem;
   public tk2dSprite skillSprite;
   public TMPro.TextMeshPro cooldownLabel;
   public TMPro.TextMeshPro activeTimeRemainingLabel;
   public GameObject cooldownParent;   
   public GameObject lockedOverlay;

   public delegate void ReduceSkillCooldowns(double secondsToSubtract);
   /// <summary>
   /// Static, so one event is shared by every skill instance; TriggerReduceSkillCooldowns raises it
   /// only when a handler is attached.
   /// </summary>
   public static event ReduceSkillCooldowns OnReduceSkillCooldowns;

   public static void TriggerReduceSkillCooldowns(double secondsToSubtract)
   {
      if (OnReduceSkillCooldowns != null)
      {
         OnReduceSkillCooldowns(secondsToSubtract);
      }
   }

   /// <summary>
   /// Denominator for the overlay fraction. EnterCooldown sets it to the full cooldown, and
   /// SetSkillActiveFinished resets it to whatever cooldown is left.
   /// </summary>
   private float mMaxCooldownS;
   /// <summary>
   /// Counts down in seconds; inCooldown treats 0.1 or less as finished.
   /// </summary>
   private float mCooldownRemainingS;

   private float mSkillActiveTimeRemainingS;
   
   /// <summary>
   /// False while locked or cooling down; only SetSkillReady and Unlock set it back to true.
   /// </summary>
   private bool mAllowClicks = true;

   private DefHeroSkill mHeroSkillDef;
   private DataHeroSkill mHeroSkillData;

   void OnEnable()
   {
      uiItem.OnClick += HandleSkillClicked;
   }

   void OnDisable()
   {
      uiItem.OnClick -= HandleSkillClicked;
   }

   public void Init(DefHeroSkill heroSkillDef)
   {
      mHeroSkillDef = heroSkillDef;
      mHeroSkillData = heroSkillDef.heroSkillData;

      skillSprite.SetSprite(heroSkillDef.iconName);
      cooldownLabel.gameObject.SetActive(false);
      activeTimeRemainingLabel.gameObject.SetActive(false);
      
      cooldownOverlaySprite.VisibleAmount = 0;

      // An unpurchased skill returns before any timer is restored; CustomUpdate also returns early
      // for it.
      if (!mHeroSkillData.isPurchased)
      {
         cooldownLabel.gameObject.SetActive(false);
         cooldownOverlaySprite.VisibleAmount = 0;
         lockedOverlay.SetActive(true);
         mAllowClicks = false;
         return;
      }
      else
      {
         lockedOverlay.SetActive(false);
      }

      // init data for active skills
      float secondsSinceSkillActivated = (float)(DateTime.UtcNow.Subtract(mHeroSkillData.timeLastActivated).TotalSeconds);
      // init data for cooldowns
      float secondsSinceCooldownStarted = (float)(DateTime.UtcNow.Subtract(mHeroSkillData.timeCooldownStarted).TotalSeconds);

      // A negative span means the saved activation time lies after the current clock, so the skill
      // is dropped rather than left running.
      if (secondsSinceSkillActivated < 0)
      {
         Session.Log("HeroSkill.Init - Player set their clock back by {0:c}, setting skill {1} to not active",
            DateTime.UtcNow.Subtract(mHeroSkillData.timeLastActivated),
            mHeroSkillDef.defId);

         mHeroSkillData.isActive = false;
      }
      else if (secondsSinceSkillActivated > mHeroSkillDef.durationSeconds)
      {
         mHeroSkillData.isActive = false;
      }
      else
      {
         mHeroSkillData.isActive = true;
      }

      if (mHeroSkillData.isInCooldown)
      {
         if (secondsSinceCooldownStarted < 0)
         {
            Session.Log("HeroSkill.Init - Player set their clock back by {0:c}, setting skill {1} to being in cooldown, with max cooldown value",
               DateTime.UtcNow.Subtract(mHeroSkillData.timeCooldownStarted),
               mHeroSkillDef.defId);

            // Set cooldown = max, reset start time (to current time)
            EnterCooldown(true);
            // EnterCooldown has just set remaining equal to max, so the overlay shows 1.
            cooldownLabel.text = Helpers.FormatTimeMinutesAndSeconds(Mathf.Round(mCooldownRemainingS));
            cooldownOverlaySprite.VisibleAmount = mCooldownRemainingS / mMaxCooldownS;
         }
         else if (secondsSinceCooldownStarted > mHeroSkillDef.cooldownSeconds)
         {
            SetSkillReady();
         }
         else
         {
            // Passing false keeps the saved start time; the remaining time is then taken from it.
            // E.g. a 300 s cooldown started 120 s ago leaves 180 s, and the overlay reads 0.6.
            EnterCooldown(false);
            mCooldownRemainingS = mHeroSkillDef.cooldownSeconds - secondsSinceCooldownStarted;

            cooldownLabel.text = Helpers.FormatTimeMinutesAndSeconds(Mathf.Round(mCooldownRemainingS));
            cooldownOverlaySprite.VisibleAmount = mCooldownRemainingS / mMaxCooldownS;
         }
      }

      if (mHeroSkillData.isActive)
      {
         mSkillActiveTimeRemainingS = mHeroSkillDef.durationSeconds - secondsSinceSkillActivated;

         // Turn skill off since it ended while the player was gone
         if (mSkillActiveTimeRemainingS <= 0)
         {
            SetSkillActiveFinished();
            // Overrides the max that SetSkillActiveFinished just set to the remaining cooldown, so
            // the overlay shows the remaining time over the full cooldown.
            mMaxCooldownS = mHeroSkillDef.cooldownSeconds;
         }
         else
         {
            // Applies the effect again for the rest of the restored active period;
            // SetSkillActiveFinished later removes it through TurnOffSkill.
            TriggerSkill();

            activeTimeRemainingLabel.text = Helpers.FormatTimeMinutesAndSeconds(Mathf.Round(mSkillActiveTimeRemainingS));
            // The overlay stays full while the skill is active; its cooldown fraction is shown
            // only after the active period ends.
            cooldownOverlaySprite.VisibleAmount = 1f;

            cooldownLabel.gameObject.SetActive(false);
            activeTimeRemainingLabel.gameObject.SetActive(true);
         }
      }
   }

   /// <summary>
   /// elapsedTimeS is taken off both timers; a negative value means the clock moved back during the
   /// pause.
   /// </summary>
   public void HandleApplicationResumed(float elapsedTimeS)
   {
      if (!mHeroSkillData.isReady)
      {
         if (elapsedTimeS < 0)
         {
            Session.Log("HeroSkill.Init - Player set their clock back by {0:c}, setting skill {1} to being in cooldown, with max cooldown value",
               DateTime.UtcNow.Subtract(mHeroSkillData.timeCooldownStarted),
               mHeroSkillDef.defId);

            // Set cooldown = max, reset start time (to current time)
            EnterCooldown(true);
            cooldownLabel.text = Helpers.FormatTimeMinutesAndSeconds(Mathf.Round(mCooldownRemainingS));
            cooldownOverlaySprite.VisibleAmount = mCooldownRemainingS / mMaxCooldownS;
         }
         else
         {
            // E.g. 100 s of cooldown left and a 40 s pause leaves 60 s.
            mCooldownRemainingS -= elapsedTimeS;
            if (mCooldownRemainingS <= 0)
            {
               SetSkillReady();
            }
            else if (!mHeroSkillData.isActive) // active skills are updated separately
            {
               cooldownLabel.text = Helpers.FormatTimeMinutesAndSeconds(Mathf.Round(mCooldownRemainingS));
               cooldownOverlaySprite.VisibleAmount = mCooldownRemainingS / mMaxCooldownS;
            }
         }
      }

      if (mHeroSkillData.isActive)
      {
         if (elapsedTimeS < 0)
         {
            Session.Log("HeroSkill.HandleApplicationResumed - Player set their clock back by {0:c}, setting skill {1} to not active",
               DateTime.UtcNow.Subtract(mHeroSkillData.timeLastActivated),
               mHeroSkillDef.defId);

            // Reset start time (to current time minus max duration) to ensure cooldown is equal to when the active duration ran out
            SetSkillActiveFinished();
            // The extra second puts the stamp just past the full duration, so a later Init finds
            // more than durationSeconds elapsed and restores the skill as inactive.
            mHeroSkillData.timeLastActivated = DateTime.UtcNow.Subtract(new TimeSpan(0, 0, mHeroSkillDef.durationSeconds + 1));
            mMaxCooldownS = mHeroSkillDef.cooldownSeconds;
         }
         else
         {
            mSkillActiveTimeRemainingS -= elapsedTimeS;

            // Turn skill off since it ended while the player was gone
            if (mSkillActiveTimeRemainingS <= 0)
            {
               SetSkillActiveFinished();
               mMaxCooldownS = mHeroSkillDef.cooldownSeconds;
            }
            else
            {
               activeTimeRemainingLabel.text = Helpers.FormatTimeMinutesAndSeconds(Mathf.Round(mSkillActiveTimeRemainingS));
            }
         }
      }
   }

   private void HandleSkillClicked()
   {
      if (!mAllowClicks)
      {
         return;
      }

      SoundEffect.Play("use_hero_skill");
      // The effect is applied before the timers start, so it takes hold on the same click.
      TriggerSkill();

      Singleton<PlayerDataManager>.Instance.ModifyStat(GameStatType.PROSPECTOR_SKILLS_USED, 1);

      mHeroSkillData.timeLastActivated = DateTime.UtcNow;

      // Instant skills have no active period and go straight into cooldown.
      if (mHeroSkillDef.isInstantUse)
      {
         EnterCooldown(true);
      }
      else
      {
         mHeroSkillData.isActive = true;
         mSkillActiveTimeRemainingS = mHeroSkillDef.durationSeconds;
         activeTimeRemainingLabel.text = Helpers.FormatTimeMinutesAndSeconds(Mathf.Round(mSkillActiveTimeRemainingS));

         // The cooldown starts together with the active period, but only the active-time label is
         // shown until SetSkillActiveFinished swaps the two labels.
         EnterCooldown(true);
         cooldownLabel.gameObject.SetActive(false);
         activeTimeRemainingLabel.gameObject.SetActive(true);
      }
   }

   /// <summary>
   /// Called with false when restoring a cooldown from saved data, so the stored start time and
   /// flag are left as they are.
   /// </summary>
   private void EnterCooldown(bool updateHeroSkillData = true)
   {
      mAllowClicks = false;
      mMaxCooldownS = mHeroSkillDef.cooldownSeconds;
      mCooldownRemainingS = mMaxCooldownS;

      cooldownParent.SetActive(true);
      cooldownOverlaySprite.VisibleAmount = 1f;
      cooldownLabel.gameObject.SetActive(true);
      cooldownLabel.text = Helpers.FormatTimeMinutesAndSeconds(Mathf.Round(mCooldownRemainingS));

      if (updateHeroSkillData)
      {
         mHeroSkillData.timeCooldownStarted = DateTime.UtcNow;
         mHeroSkillData.isInCooldown = true;
      }
   }

   public void ReduceCooldown(double secondsToSubtract)
   {
      if (!mHeroSkillData.isInCooldown)
      {
         return;
      }

      // While the skill is active, a cut as large as the remaining cooldown clamps the cooldown to
      // 0.1 s past the active time. E.g. 20 s active, 15 s cooldown and a 30 s cut give 20.1 s.
      if (mHeroSkillData.isActive
          && mCooldownRemainingS <= secondsToSubtract)
      {
         mCooldownRemainingS = mSkillActiveTimeRemainingS + 0.1f;
      }
      else
      {
         // E.g. 100 s left and a 30 s cut leaves 70 s.
         mCooldownRemainingS -= (float)secondsToSubtract;
      }

      // Active skills show the active-time label instead, so the cooldown label and overlay are
      // left alone.
      if (!mHeroSkillData.isActive)
      {
         cooldownLabel.text = Helpers.FormatTimeMinutesAndSeconds(Mathf.Round(mCooldownRemainingS));
         cooldownOverlaySprite.VisibleAmount =  mCooldownRemainingS / mMaxCooldownS;
      }
   }

   public bool inCooldown
   {
      // The 0.1 s margin means a cooldown clamped to active time + 0.1 still reads as cooling
      // while any active time remains.
      get { return mCooldownRemainingS > 0.1f; }
   }

   public void CustomUpdate(bool secondElapsed, float deltaTime)
   {
      if (!mHeroSkillData.isPurchased)
      {
         return;
      }

      if (mHeroSkillData.isReady)
      {
         return;
      }

      // Labels change once per second, while the timers below drop by deltaTime every frame.
      if (secondElapsed)
      {
         if (mHeroSkillData.isActive)
         {
            activeTimeRemainingLabel.text = Helpers.FormatTimeMinutesAndSeconds(Mathf.Round(mSkillActiveTimeRemainingS));
         }
         else
         {
            cooldownLabel.text = Helpers.FormatTimeMinutesAndSeconds(Mathf.Round(mCooldownRemainingS));
         }  
      }

      // The cooldown ticks even while the skill is active, because both countdowns start on the
      // same click.
      mCooldownRemainingS -= deltaTime;
      if (mCooldownRemainingS <= 0)
      {
         SetSkillReady();
      }
      else if (!mHeroSkillData.isActive) // active skills are updated separately
      {
         cooldownOverlaySprite.VisibleAmount = mCooldownRemainingS / mMaxCooldownS;
      }

      if (mHeroSkillData.isActive)
      {
         mSkillActiveTimeRemainingS -= deltaTime;
         if (mSkillActiveTimeRemainingS <= 0)
         {
            // Removes the effect and switches the button from the active-time label to the
            // cooldown label and overlay.
            SetSkillActiveFinished();
         }
      }
   }

   private void SetSkillReady()
   {
      // The remaining-time value is left as it is; only the UI, the click gate and the saved flag
      // change.
      cooldownParent.SetActive(false);
      mAllowClicks = true;
      mHeroSkillData.isInCooldown = false;
   }

   private void SetSkillActiveFinished()
   {
      TurnOffSkill();
      mHeroSkillData.isActive = false;
      cooldownLabel.gameObject.SetActive(true);
      activeTimeRemainingLabel.gameObject.SetActive(false);

      cooldownLabel.text = Helpers.FormatTimeMinutesAndSeconds(Mathf.Round(mCooldownRemainingS));
      // The overlay then drains from full over the cooldown still left. E.g. with 270 s of a 300 s
      // cooldown left, the overlay starts at 1 rather than 0.9.
      mMaxCooldownS = mCooldownRemainingS;
   }

   private void TriggerSkill()
   {
      // defId picks the effect. Cases 1 to 4 treat currentAmount as a percentage, so 50 adds 0.5.
      // Autoclick gets it as an int, and case 5 passes it as seconds to the shared cooldown event.
      switch (mHeroSkillDef.defId)
      {
         case 0: // autoclick          
            Singleton<ClickGame>.Instance.EnableAutoClick(true, (int)mHeroSkillData.currentAmount);                          

            break;   
         case 1: // money bonus
            Singleton<ClickGame>.Instance.player.ModifyMoneyMultiplierSkills(mHeroSkillData.currentAmount / 100);
            break; 

         case 2: // crit chance bonus
            Singleton<ClickGame>.Instance.player.ModifyStat(PlayerStatType.CriticalChance, mHeroSkillData.currentAmount / 100);
            break;

         case 3: // damage bonus
            Singleton<ClickGame>.Instance.player.ModifyDamageMultiplierSkills(mHeroSkillData.currentAmount / 100);
            break;

         case 4: // skill effect bonus
            Singleton<ClickGame>.Instance.player.ModifySkillEffectMultiplier(mHeroSkillData.currentAmount / 100);
            break;

         case 5: // CD reduction
            TriggerReduceSkillCooldowns(mHeroSkillData.currentAmount);
            break;
      }
   }

   /// <summary>
   /// Subtracts the same currentAmount deltas that TriggerSkill added. Instant skills added nothing
   /// lasting, so there is nothing to undo.
   /// </summary>
   private void TurnOffSkill()
   {
      if (mHeroSkillDef.isInstantUse)
      {
         return;
      }

      switch (mHeroSkillDef.defId)
      {
         case 0: // autoclick          
            Singleton<ClickGame>.Instance.EnableAutoClick(false, 10);

            break;   
         case 1: // money bonus
            Singleton<ClickGame>.Instance.player.ModifyMoneyMultiplierSkills(-(mHeroSkillData.currentAmount / 100));
            break; 

         case 2: // crit chance bonus
            Singleton<ClickGame>.Instance.player.ModifyStat(PlayerStatType.CriticalChance, -(mHeroSkillData.currentAmount / 100));
            break;

         case 3: // damage bonus
            Singleton<ClickGame>.Instance.player.ModifyDamageMultiplierSkills(-(mHeroSkillData.currentAmount / 100));
            break;

         case 4: // skill effect bonus
            Singleton<ClickGame>.Instance.player.ModifySkillEffectMultiplier(-(mHeroSkillData.currentAmount / 100));
            break;

         case 5: // CD reduction
            break;
      }
   }

   /// <summary>
   /// For an active skill whose level went up, removes the total for the previous level and adds
   /// currentAmount. This leaves the player holding the new amount, which the later TurnOffSkill
   /// then removes exactly.
   /// </summary>
   public void RefreshSkillEffect()
   {
      if (mHeroSkillDef.isInstantUse)
      {
         return;
      }

      if (mHeroSkillData.isActive)
      {
         switch (mHeroSkillDef.defId)
         {
            case 0: // autoclick          
               Singleton<ClickGame>.Instance.EnableAutoClick(true, (int)mHeroSkillData.currentAmount);
               break;   
            case 1: // money bonus
               Singleton<ClickGame>.Instance.player.ModifyMoneyMultiplierSkills(-(mHeroSkillDef.totalAmountAtLevel(mHeroSkillData.level-1)/100));
               Singleton<ClickGame>.Instance.player.ModifyMoneyMultiplierSkills(mHeroSkillData.currentAmount / 100);
               break; 

            case 2: // crit chance bonus
               Singleton<ClickGame>.Instance.player.ModifyStat(PlayerStatType.CriticalChance, -(mHeroSkillDef.totalAmountAtLevel(mHeroSkillData.level - 1) / 100));
               Singleton<ClickGame>.Instance.player.ModifyStat(PlayerStatType.CriticalChance, mHeroSkillData.currentAmount / 100);
               break;

            case 3: // damage bonus
               Singleton<ClickGame>.Instance.player.ModifyDamageMultiplierSkills(-(mHeroSkillDef.totalAmountAtLevel(mHeroSkillData.level - 1) / 100));
               Singleton<ClickGame>.Instance.player.ModifyDamageMultiplierSkills(mHeroSkillData.currentAmount / 100);
               break;

            case 4: // skill effect bonus
               Singleton<ClickGame>.Instance.player.ModifySkillEffectMultiplier(-(mHeroSkillDef.totalAmountAtLevel(mHeroSkillData.level - 1) / 100));
               Singleton<ClickGame>.Instance.player.ModifySkillEffectMultiplier(mHeroSkillData.currentAmount / 100);
               break;

            case 5: // CD reduction
               break;
         }
      }
   }

   /// <summary>
   /// Like the overload above, but the amount removed is the current level's total computed with
   /// the skill effect multiplier from before the change. Cases 4 and 5 change nothing here.
   /// </summary>
   public void RefreshSkillEffect(double skillEffectMultiplierBefore)
   {
      if (mHeroSkillDef.isInstantUse)
      {
         return;
      }

      if (mHeroSkillData.isActive)
      {
         switch (mHeroSkillDef.defId)
         {
            case 0: // autoclick          
               Singleton<ClickGame>.Instance.EnableAutoClick(true, (int)mHeroSkillData.currentAmount);
               break;   
            case 1: // money bonus
               Singleton<ClickGame>.Instance.player.ModifyMoneyMultiplierSkills(-(mHeroSkillDef.totalAmountAtLevel(mHeroSkillData.level, skillEffectMultiplierBefore) / 100));
               Singleton<ClickGame>.Instance.player.ModifyMoneyMultiplierSkills(mHeroSkillData.currentAmount / 100);
               break; 

            case 2: // crit chance bonus
               Singleton<ClickGame>.Instance.player.ModifyStat(PlayerStatType.CriticalChance, -(mHeroSkillDef.totalAmountAtLevel(mHeroSkillData.level, skillEffectMultiplierBefore) / 100));
               Singleton<ClickGame>.Instance.player.ModifyStat(PlayerStatType.CriticalChance, mHeroSkillData.currentAmount / 100);
               break;

            case 3: // damage bonus
               Singleton<ClickGame>.Instance.player.ModifyDamageMultiplierSkills(-(mHeroSkillDef.totalAmountAtLevel(mHeroSkillData.level, skillEffectMultiplierBefore) / 100));
               Singleton<ClickGame>.Instance.player.ModifyDamageMultiplierSkills(mHeroSkillData.currentAmount / 100);
               break;

            case 4: // skill effect bonus
               break;

            case 5: // CD reduction
               break;
         }
      }
   }

   /// <summary>
   /// Clears the lock and allows clicks; the purchase flag and the timers are not touched.
   /// </summary>
   public void Unlock()
   {
      lockedOverlay.SetActive(false);
      mAllowClicks = true;
   }

   public int heroSkillDefId
   {
      get { return mHeroSkillDef.defId; }
   }
}
