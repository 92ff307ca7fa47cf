/*
 * Shows the result of a boss battle, the player's rubies against the boss final score, and pays
 * out the reward when it is claimed. SetData must run first. It stores the boss definition and the
 * win flag, and asks the boss definition for the coin and diamond rewards. It shows either the
 * coin panel or the diamond panel, and reveals the stat reward only for a first win.
 * HandleClaimClicked runs from the claim button, or from Escape while no callout is showing. It
 * spawns the item drops, applies the stat effect on a first win, invokes the caller's callback and
 * closes the dialog.
 */
using TMPro;
using UnityEngine;

public class DialogClaimBossRewards : DialogBase {
  public tk2dUIItem claimButton = null;
  public GameObject coinsGameObject = null;
  public GameObject diamondsGameObject = null;
  public TextMeshPro coinsRewardLabel = null;
  public TextMeshPro diamondRewardLabel = null;
  public GameObject statRewardBg = null;
  public TextMeshPro statRewardLabel = null;
  public tk2dSprite playerVsSprite = null;
  public tk2dSprite bossVsSprite = null;
  public tk2dSprite bossVsDefeatedOverlaySprite = null;
  public TextMeshPro playerNameLabel = null;
  public TextMeshPro bossNameLabel = null;
  public TextMeshPro playerRubiesLabel = null;
  public TextMeshPro bossRubiesLabel = null;
  public TextMeshPro resultsLabel = null;

  System.Action mOnButtonClaimClicked = null;
  DefBoss mBossDef = null;
  bool mPlayerWon = false;
  /// <summary>
  /// Set from the boss definition in SetData. A value above zero selects the coin panel; otherwise
  /// the diamond panel is shown.
  /// </summary>
  double mCoinsToReward = 0;
  int mDiamondsToReward = 0;

  void OnEnable() {
    claimButton.OnClick += HandleClaimClicked;
  }

  void OnDisable() {
    claimButton.OnClick -= HandleClaimClicked;
  }


  void HandleClaimClicked() {
    // Coins above 0.1 are dropped as coin items, capped at the constant's item count. Otherwise
    // the diamond reward is dropped instead, so exactly one currency is paid per claim.
    if (mCoinsToReward > 0.1) {
      ClickGame.Instance.CreateItemDrops(ItemDropType.COIN,
                                         mCoinsToReward,
                                         Constants.MAX_COIN_ITEM_DROPS_FOR_DIAMOND_BOOST_AND_AWAY_COINS);
      Session.Log("Clicked claim on claim boss rewards dialog for boss {0} ({1}), player earned {2} coins, playerWon? {3}",
                  mBossDef.defId,
                  mBossDef.name,
                  mCoinsToReward.SpecialFormat(),
                  mPlayerWon);
    }
    else {
      ClickGame.Instance.CreateItemDrops(ItemDropType.DIAMOND,
                                         mDiamondsToReward,
                                         Constants.MAX_DIAMOND_ITEM_DROPS_FOR_PACKS);
      Session.Log("Clicked claim on claim boss rewards dialog for boss {0} ({1}), player earned {2} diamonds, playerWon? {3}",
                  mBossDef.defId,
                  mBossDef.name,
                  mDiamondsToReward,
                  mPlayerWon);
    }

    // Requires both a win and a boss whose numTimesCompleted is still zero, so the stat effect is
    // applied only on the first win against this boss.
    if (mPlayerWon && mBossDef.bossData.numTimesCompleted == 0) {
      // only apply the stat effect if the player beat the boss
      Session.Log("DialogClaimBossRewards applying stat effect because player beat the boss's score");
      mBossDef.ApplyStatEffect();
    }

    if (mOnButtonClaimClicked != null) {
      mOnButtonClaimClicked.Invoke();
    }
    ModalDialogManager.Instance.CloseDialog();
  }

  void Update() {
    // Escape claims rather than dismisses, so the rewards are still paid out.
    if (Input.GetKeyDown(KeyCode.Escape) && !CalloutManager.Instance.calloutIsShowing) {
      HandleClaimClicked();
    }
  }


  public override void SetData(IGuiData dialogData) {
    base.SetData(dialogData);

    var cbrData = (DialogDataClaimBossRewards)dialogData;

    mBossDef = cbrData.bossDef;
    mPlayerWon = cbrData.playerWon;

    // set up UI elements on the dialog to showcase the player & boss battle
    playerRubiesLabel.text = PlayerDataManager.Instance.curRubies.ToString();
    bossRubiesLabel.text = mBossDef.bossFinalScore.ToString();
    bossVsSprite.SetSprite(mBossDef.vsPortraitSpriteName);
    playerNameLabel.text = L.Get("HeroName_0");
    bossNameLabel.text = mBossDef.name;
    resultsLabel.text = mPlayerWon ? L.Get("BossPlayerWon") : L.Get("BossPlayerLost");

    mCoinsToReward = mBossDef.NumCoinsToReward(mPlayerWon);
    mDiamondsToReward = mBossDef.NumDiamondsToReward(mPlayerWon);
    if (mCoinsToReward > 0) {
      coinsGameObject.SetActive(true);
      diamondsGameObject.SetActive(false);

      coinsRewardLabel.text = mCoinsToReward.SpecialFormat();
    }
    else {
      coinsGameObject.SetActive(false);
      diamondsGameObject.SetActive(true);

      diamondRewardLabel.text = mDiamondsToReward.ToString();
    }

    // if player won then show the vs portraits as defeated and set up the
    // boss stat reward text
    if (mPlayerWon) {
      // The stat reward panel appears only on a first win, matching the condition
      // HandleClaimClicked uses to apply the effect.
      if (mBossDef.bossData.numTimesCompleted == 0) {
        statRewardBg.gameObject.SetActive(true);
        statRewardLabel.text = mBossDef.statRewardDescription;
      }
      else {
        statRewardBg.gameObject.SetActive(false);
      }
      bossVsDefeatedOverlaySprite.gameObject.SetActive(true);
      // Dims the boss portrait to 60% grey at full opacity beneath the defeated overlay.
      bossVsSprite.color = new Color(0.6f, 0.6f, 0.6f, 1f);
    }
    else { // player lost
      statRewardBg.gameObject.SetActive(false);
      bossVsDefeatedOverlaySprite.gameObject.SetActive(false);
    }

    mOnButtonClaimClicked = cbrData.buttonClaimClicked;
  }

  protected override void OnDestroy() {
    base.OnDestroy();

    mOnButtonClaimClicked = null;

    var theDialogData = (DialogDataClaimBossRewards)this.dialogData;
    theDialogData.buttonClaimClicked = null;
  }
}
