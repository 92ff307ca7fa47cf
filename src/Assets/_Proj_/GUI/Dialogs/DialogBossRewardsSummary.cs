/*
 * Shows a read-only numbered list of boss stat rewards, and closes through the modal dialog
 * manager when OK is clicked or Escape is pressed while no callout is showing. SetData rebuilds
 * the whole label text from the boss definitions each time it is called.
 */
using TMPro;
using UnityEngine;

public class DialogBossRewardsSummary : DialogBase {
  public tk2dUIItem okayButton = null;
  public TextMeshPro rewardsListLabel = null;

  void OnEnable() {
    okayButton.OnClick += HandleOkayClicked;
  }

  void OnDisable() {
    okayButton.OnClick -= HandleOkayClicked;
  }


  void HandleOkayClicked() {
    ModalDialogManager.Instance.CloseDialog();
  }


  void Update() {
    if (Input.GetKeyDown(KeyCode.Escape) && !CalloutManager.Instance.calloutIsShowing) {
      HandleOkayClicked();
    }
  }


  public override void SetData(IGuiData dialogData) {
    base.SetData(dialogData);

    string labelText = string.Empty;
    for (int i = 0; i < DefDataManager.Instance.GetBossDefs().Count; i++) {
      DefBoss bossDef = DefDataManager.Instance.GetBossDef(i);
      DataBoss bossData = bossDef.bossData;
      // A boss never completed keeps its reward hidden behind question marks. For example, with
      // three bosses where only the second is unbeaten, the label reads "1. A\n2. ???...\n3. C".
      if (bossData.numTimesCompleted == 0) {
        labelText += string.Format("{0}. ????????????????????????????????????????", (i + 1));
      }
      else {
        labelText += string.Format("{0}. {1}", (i + 1), bossDef.statRewardDescription);
      }
      // add a newline after every element except the last one
      if (i < DefDataManager.Instance.GetBossDefs().Count - 1) {
        labelText += "\n";
      }
    }
    rewardsListLabel.text = labelText;
  }

  protected override void OnDestroy() {
    base.OnDestroy();
  }
}
