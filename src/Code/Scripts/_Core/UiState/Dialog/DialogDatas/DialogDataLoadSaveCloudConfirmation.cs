/*
 * Carries what the cloud save confirmation dialog needs: whether it is handling a load from the
 * cloud, minimal info on the local and cloud saves, whether the cloud save is newer, and the
 * actions for its No and Yes buttons. The constructor stores each argument unchanged. Nothing here
 * compares the two saves, so the caller must supply cloudIsNewer.
 */
using UnityEngine;

public class DialogDataLoadSaveCloudConfirmation : DialogDataBase
{
    public bool handlingLoadFromCloud;
    public GameSaveMinimalInfo localGameSaveInfo;
    public GameSaveMinimalInfo cloudGameSaveInfo;
    public bool cloudIsNewer;
    public System.Action buttonNoClicked;
    public System.Action buttonYesClicked;

	public DialogDataLoadSaveCloudConfirmation(bool handlingLoadFromCloud, GameSaveMinimalInfo localGameSaveInfo, GameSaveMinimalInfo cloudGameSaveInfo, bool cloudIsNewer, System.Action buttonNoClicked, System.Action buttonYesClicked, UiTransitionType transitionType)
	{
		prefabName = "DialogLoadSaveCloudConfirmation";
        this.handlingLoadFromCloud = handlingLoadFromCloud;
        this.localGameSaveInfo = localGameSaveInfo;
        this.cloudGameSaveInfo = cloudGameSaveInfo;
        this.cloudIsNewer = cloudIsNewer;
		this.buttonNoClicked = buttonNoClicked;
		this.buttonYesClicked = buttonYesClicked;
		this.transitionType = transitionType;
	}
}
