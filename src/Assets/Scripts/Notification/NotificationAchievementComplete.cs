using UnityEngine;
using System.Collections.Generic;

public class NotificationAchievementComplete : Notification
{
	public tk2dSprite icon;
	public TMPro.TextMeshPro descriptionLabel;
	public TMPro.TextMeshPro rewardLabel;
	public GameObject achievementCheckmarksParent;
	public GameObject achievementCheckmarkPrefab;

	private List<tk2dSprite> mAchievementCheckmarkSprites;


	public void SetAchievementDef(DefAchievement achievementDef)
	{
		icon.SetSprite(achievementDef.iconName);
		// Description is based on the level that was just unlocked.
		// Reward is based on the current level, which to us is the level that was *just* unlocked and will be in effect.
		descriptionLabel.text = L.Get("AchievementCompleteNotificationDesc").Replace("[name]", achievementDef.name).Replace("[desc]", achievementDef.GetDescription(achievementDef.achievementData.level - 1));
		rewardLabel.text = L.Get("AchievementCompleteNotificationReward").Replace("[value]", L.Get("PlayerStatDesc_" + achievementDef.playerStatTypeDefId).Replace("[value]", achievementDef.GetRewardValue(achievementDef.achievementData.level - 1).ToString()));
		
		// touch ups on the achievement checkmarks
		DataAchievement achievementData = achievementDef.achievementData;
		mAchievementCheckmarkSprites = new List<tk2dSprite>();
		for(int i=0; i < achievementDef.maxLevel; i++)
		{
			tk2dSprite s = Helpers.CreateInstance<tk2dSprite>(achievementCheckmarkPrefab, achievementCheckmarksParent.transform);
			s.transform.localPosition = new Vector3(i * 16, 0, 0);
			mAchievementCheckmarkSprites.Add(s);
			
			if(i < achievementData.level)
			{
				mAchievementCheckmarkSprites[i].SetSprite("achievement_complete");
			}
			else
			{
				mAchievementCheckmarkSprites[i].SetSprite("achievement_not_complete");
			}
			
		}
	}

	void Start()
	{
		SoundEffect.Play("notifier_achievement_complete");
	}
}
