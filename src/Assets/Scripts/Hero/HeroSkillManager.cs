/*
 * Creates one HeroSkill instance per hero skill definition, spaces them evenly in a row across the
 * screen, and drives them every frame with a whole-second tick. While enabled, it listens to game
 * events and passes them on. Level gains unlock definitions and raise OnHeroSkillUnlocked, a
 * purchased unlock activates the matching instance, and upgrades, multiplier changes, cooldown
 * reductions and resume times go to the instances in mPurchasedHeroSkills. Start must build the
 * lists before most handlers run, since only HandleApplicationResumed checks for null.
 */
using System;
using UnityEngine;
using System.Collections.Generic;

public class HeroSkillManager : MonoBehaviour
{
   public delegate void HeroSkillUnlocked(int heroSkillDefId);
   public static event HeroSkillUnlocked OnHeroSkillUnlocked;

   private const float SKILL_Z_POSITION = -5f;
   private const float SIDE_GAP_X = 28;
   public GameObject heroSkillPrefab;
   public Transform heroSkillsParent;

   /// <summary>
   /// Holds instances at the same index as their definitions, which HandleHeroSkillUnlockPurchased
   /// relies on.
   /// </summary>
   private List<HeroSkill> mHeroSkills;
   /// <summary>
   /// Start adds every created instance here as well as to mHeroSkills.
   /// </summary>
   private List<HeroSkill> mPurchasedHeroSkills;

   /// <summary>
   /// Seconds left until the next one-second tick; starting at 1 makes the first tick come one
   /// second after Update begins.
   /// </summary>
   private float mCurTimeS = 1;

   void OnEnable()
   {
      HeroListItem.OnHeroLevelIncreased += HandleHeroLevelIncreased;
      PlayerDataManager.OnApplicationResumed += HandleApplicationResumed;
      HeroSkillListItem.OnHeroSkillUpgraded += HandleHeroSkillUpgraded;
      HeroSkillListItem.OnHeroSkillUnlockPurchased += HandleHeroSkillUnlockPurchased;
      Player.OnSkillEffectMultiplierChanged += HandleSkillEffectMultiplierChanged;      
      HeroSkill.OnReduceSkillCooldowns += HandleReduceSkillCooldowns;
   }

   void OnDisable()
   {
      HeroListItem.OnHeroLevelIncreased -= HandleHeroLevelIncreased;
      PlayerDataManager.OnApplicationResumed -= HandleApplicationResumed;
      HeroSkillListItem.OnHeroSkillUpgraded -= HandleHeroSkillUpgraded;
      HeroSkillListItem.OnHeroSkillUnlockPurchased -= HandleHeroSkillUnlockPurchased;
      Player.OnSkillEffectMultiplierChanged -= HandleSkillEffectMultiplierChanged;
      HeroSkill.OnReduceSkillCooldowns -= HandleReduceSkillCooldowns;
   }

   private void HandleHeroLevelIncreased(int heroLevel)
   {      
      for (int i=0; i<Singleton<DefDataManager>.Instance.GetHeroSkillDefs().Count; i++)
      {         
         DefHeroSkill heroSkillDef = Singleton<DefDataManager>.Instance.GetHeroSkillDef(i);
          // The isUnlocked check raises the event at most once per definition, and the <=
          // comparison means a jump of several levels unlocks every skill passed on the way.
          if (!heroSkillDef.heroSkillData.isUnlocked && heroSkillDef.heroLevelUnlockedAt <= heroLevel)
          {
             heroSkillDef.heroSkillData.isUnlocked = true;
             if(OnHeroSkillUnlocked != null)
                OnHeroSkillUnlocked(heroSkillDef.defId);
          }          
      }
   }

   public void HandleApplicationResumed(float elapsedTimeS, DateTime curDateTime)
   {
      // A resume can arrive before Start has created the lists.
      if (mPurchasedHeroSkills == null)
      {
         return;
      }

      for (int i=0; i<mPurchasedHeroSkills.Count; i++)
      {
         mPurchasedHeroSkills[i].HandleApplicationResumed(elapsedTimeS);
      }
   }

   private void HandleHeroSkillUpgraded(int heroSkillDefId)
   {      
      for (int i = 0; i < mPurchasedHeroSkills.Count; i++)
      {
         if (mPurchasedHeroSkills[i].heroSkillDefId == heroSkillDefId)
         {            
            mPurchasedHeroSkills[i].RefreshSkillEffect();
            // Only the first instance with a matching definition id is refreshed.
            break;
         }
      }
   }

   private void HandleHeroSkillUnlockPurchased(int heroSkillDefId)
   {
      for (int i=0; i<Singleton<DefDataManager>.Instance.GetHeroSkillDefs().Count; i++)
      {
         DefHeroSkill heroSkillDef = Singleton<DefDataManager>.Instance.GetHeroSkillDef(i);

         if (heroSkillDef.defId == heroSkillDefId)
         {            
            // The definition index i is reused for mHeroSkills, which holds because Start added
            // the instances in definition order.
            mHeroSkills[i].gameObject.SetActive(true);
            mHeroSkills[i].Unlock();
            break;
         }
      }
   }

   private void HandleSkillEffectMultiplierChanged(double valueBefore)
   {      
      for (int i = 0; i < mPurchasedHeroSkills.Count; i++)
      {
         mPurchasedHeroSkills[i].RefreshSkillEffect(valueBefore);
      }
   }

   private void HandleReduceSkillCooldowns(double secondsToSubtract)
   {            
      for (int i=0; i<mPurchasedHeroSkills.Count; i++)
      {
         mPurchasedHeroSkills[i].ReduceCooldown(secondsToSubtract);
      }
   }

   public int numSkillsInCooldown
   {
      get
      {
         int count = 0;

         for (int i=0; i<mPurchasedHeroSkills.Count; i++)
         {
            if (mPurchasedHeroSkills[i].inCooldown)
            {
               count++;
            }
         }

         return count;
      }
   }

   void Start()
   {
      mHeroSkills = new List<HeroSkill>();
      mPurchasedHeroSkills = new List<HeroSkill>();

      // Calculate gap between Hero icons
      HeroSkill tempHeroSkill = Helpers.CreateInstance<HeroSkill>(heroSkillPrefab, heroSkillsParent);
      // This throwaway instance exists only to measure the icon width, and it is destroyed right
      // after.
      float heroSkillIconWidth = tempHeroSkill.skillSprite.GetSpriteWidthUntrimmed();
      float numSprites = Singleton<DefDataManager>.Instance.GetHeroSkillDefs().Count;

      // Worked example: screen width 720, icon width 100 and 5 skills give (720 - 56 - 500) / 4 =
      // 41 between icons.
      float middleGapListX = (Helpers.ScreenExtentsWidth - 2 * SIDE_GAP_X - numSprites * heroSkillIconWidth) / (numSprites-1);
      Destroy(tempHeroSkill.gameObject);

      for (int i=0; i<Singleton<DefDataManager>.Instance.GetHeroSkillDefs().Count; i++)
      {                     
         DefHeroSkill heroSkillDef =  Singleton<DefDataManager>.Instance.GetHeroSkillDef(i);
         HeroSkill heroSkill = Helpers.CreateInstance<HeroSkill>(heroSkillPrefab, heroSkillsParent);         
         heroSkill.Init(heroSkillDef);

         // Each icon's x is the centre after the side gap, plus one icon-and-gap step per index.
         // With the numbers above, i=0 gives 28 + 50 + 1 = 79 and i=1 gives 79 + 141 = 220.
         heroSkill.transform.localPosition = new Vector3(SIDE_GAP_X+heroSkillIconWidth/2 + i*(heroSkillIconWidth + middleGapListX)+1, 0, SKILL_Z_POSITION);
         mHeroSkills.Add(heroSkill);
         mPurchasedHeroSkills.Add(heroSkill);
      }
   }

   void Update()
   {
      if (mPurchasedHeroSkills.Count == 0)
      {
         return;
      }

      // Adding 1 instead of resetting keeps the leftover fraction so ticks don't drift. For
      // example, 0.1 minus a 0.3 frame gives -0.2, then 0.8. At most one tick fires per frame.
      mCurTimeS -= Time.deltaTime;
      var secondElapsed = false;
      if (mCurTimeS <= 0)
      {
         mCurTimeS += 1;
         secondElapsed = true;          
      }

      for (int i=0; i<mPurchasedHeroSkills.Count; i++)
      {         
         // Every purchased skill updates each frame, and secondElapsed is true only on tick
         // frames.
         mPurchasedHeroSkills[i].CustomUpdate(secondElapsed, Time.deltaTime);
      }      
   }
}
