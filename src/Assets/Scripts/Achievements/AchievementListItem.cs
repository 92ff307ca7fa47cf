/*
 * Shows one achievement as a list row: its icon, one checkmark per level, a progress bar with a
 * value/target label, and description and reward text. Initialize stores the definition and its
 * data, builds the checkmark row, then calls RefreshUi. RefreshUi reads the tracked stat from
 * PlayerDataManager and redraws only when the value rose by at least 0.9 or the level changed,
 * using mPrevValue and mPrevLevel as the record of what was last drawn.
 */
using UnityEngine;
using System.Collections.Generic;

public class AchievementListItem : BaseListItem
{
   public tk2dSlicedSprite bgSprite;
   public tk2dSprite iconSprite;
   public TMPro.TextMeshPro descLabel;
   public TMPro.TextMeshPro progressLabelDebug;
   public TMPro.TextMeshPro rewardValueLabel;

   public GameObject achievementCheckmarksParent;         
   public GameObject achievementCheckmarkPrefab;
   public ProgressBarSimple progressProgressBarSimple;
   public TMPro.TextMeshPro progressValueLabel;
   
   private DefAchievement mAchievementDef;
   private DataAchievement mAchievementData;

   private List<tk2dSprite> mAchievementCheckmarkSprites;

   private double mPrevValue;
   /// <summary>
   /// Starts at -1 so the first RefreshUi sees a level change for any level of 0 or more and writes
   /// the description, reward text and checkmarks.
   /// </summary>
   private int mPrevLevel = -1;

   public void Initialize(DefAchievement achievementDef)
   {
      mAchievementDef = achievementDef;
      mAchievementData = achievementDef.achievementData;

      iconSprite.SetSprite(achievementDef.iconName);

      mAchievementCheckmarkSprites = new List<tk2dSprite>();
      for (int i=0; i<achievementDef.maxLevel; i++)
      {
         tk2dSprite sprite = Helpers.CreateInstance<tk2dSprite>(achievementCheckmarkPrefab, achievementCheckmarksParent.transform);
         // Checkmarks sit 16 units apart from left to right, so the one for level index 3 lands at
         // x = 48.
         sprite.transform.localPosition = new Vector3(i * 16, 0, 0);
         mAchievementCheckmarkSprites.Add(sprite);

         if (i < mAchievementData.level)
         {            
            mAchievementCheckmarkSprites[i].SetSprite("achievement_complete");
         }
         else
         {
            mAchievementCheckmarkSprites[i].SetSprite("achievement_not_complete");
         }
      }

      progressLabelDebug.gameObject.SetActive(false);
      progressProgressBarSimple.SetAmount(1f);

      RefreshUi();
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
      double progressValue = Singleton<PlayerDataManager>.Instance.ReadStat(mAchievementDef.gameStatTypeDefId);

      // A value change alone redraws only if the value rose by 0.9 or more: from 10 to 10.5
      // nothing is redrawn, from 10 to 11 it is. A falling value redraws only together with a
      // level change.
      if (progressValue - mPrevValue >= 0.9 || mAchievementData.level != mPrevLevel)
      {
         mPrevValue = progressValue;

         double requiredProgressValue;
         // At max level the target stays the last level's requirement (index maxLevel - 1), so the
         // bar keeps comparing against the final threshold.
         if (mAchievementData.atMaxLevel)
         {
            requiredProgressValue = mAchievementDef.GetRequiredValue(mAchievementDef.maxLevel - 1);
         }
         else
         {
            requiredProgressValue = mAchievementDef.GetRequiredValue(mAchievementData.level);
         }
   
         // E.g. a value of 30 toward a target of 120 gives 0.25 on the bar and the label 30/120 in
         // SpecialFormat form.
         progressProgressBarSimple.SetAmount((float)(progressValue / requiredProgressValue));
         progressValueLabel.text = string.Format("{0}/{1}", progressValue.SpecialFormat(), requiredProgressValue.SpecialFormat());

         if (mAchievementData.level != mPrevLevel)
         {
            if (mAchievementData.level == 0)
            {
               descLabel.text = mAchievementDef.description;
               rewardValueLabel.text = L.Get("AchievementRewardLevel0").Replace("[reward]", L.Get("PlayerStatDesc_" + mAchievementDef.playerStatTypeDefId).Replace("[value]", mAchievementDef.GetRewardValue(0).ToString()));
            }
            else if (mAchievementData.atMaxLevel)
            {
               descLabel.text = mAchievementDef.GetDescription(mAchievementDef.maxLevel - 1);
               rewardValueLabel.text = L.Get("AchievementRewardMaxLevel").Replace("[bonus]", L.Get("PlayerStatDesc_" + mAchievementDef.playerStatTypeDefId).Replace("[value]", mAchievementDef.GetTotalRewardValueAtLevel(mAchievementData.level).ToString()));
            }
            else
            {                              
               descLabel.text = mAchievementDef.description;
               // The stat text has its [value] filled with the total bonus so far and goes into
               // [bonus]; the template's remaining [value] then takes the reward for the next
               // level.
               rewardValueLabel.text = L.Get("AchievementReward")
                  .Replace("[bonus]", L.Get("PlayerStatDesc_" + mAchievementDef.playerStatTypeDefId).Replace("[value]", mAchievementDef.GetTotalRewardValueAtLevel(mAchievementData.level).ToString()))
                  .Replace("[value]", mAchievementDef.GetRewardValue(mAchievementData.level).ToString());
            }

            if (mPrevLevel == -1)
            {
               mPrevLevel = 0;
            }

            // Marks only the levels gained since the last draw, starting from 0 when mPrevLevel
            // was -1; e.g. going from level 1 to 3 marks indices 1 and 2. The break stops at the
            // number of checkmarks built in Initialize.
            for (int i = mPrevLevel; i < mAchievementData.level; i++)
            {
               if (i >= mAchievementCheckmarkSprites.Count)
               {
                  break;
               }
               
               mAchievementCheckmarkSprites[i].SetSprite("achievement_complete");
            }

            mPrevLevel = mAchievementData.level;
         }
      }
   }
}
