/*
 * Handles the popup's three buttons. The two link buttons open their pages in the browser.
 * Accepting records the flag, starts analytics, saves and closes the popup. The click handlers are
 * attached only while the popup is enabled.
 */
using UnityEngine;

// Shown on the first start: the player must accept the privacy policy and terms of use before analytics (AppsFlyer) start
public class PopupPrivacyConfirmation : PopupBase
{
	public tk2dUIItem acceptButton;
	public tk2dUIItem privacyPolicyButton;
	public tk2dUIItem termsOfUseButton;

	private bool mDisableInput;

	#region Monobehaviour
	private void OnEnable()
	{
		acceptButton.OnClick += HandleAcceptClicked;
		privacyPolicyButton.OnClick += HandlePrivacyPolicyClicked;
		termsOfUseButton.OnClick += HandleTermsOfUseClicked;
	}

	private void OnDisable()
	{
		acceptButton.OnClick -= HandleAcceptClicked;
		privacyPolicyButton.OnClick -= HandlePrivacyPolicyClicked;
		termsOfUseButton.OnClick -= HandleTermsOfUseClicked;
	}
	#endregion

	#region Event handlers
	private void HandleAcceptClicked()
	{
		if (mDisableInput)
		{
			return;
		}

		// Set before any work, so a second tap while the popup is closing does nothing; no shown
		// code clears it again.
		mDisableInput = true;

		Singleton<PlayerDataManager>.Instance.SetFlag(FlagType.PRIVACY_POLICY_ACCEPTED);

		Helpers.CreateAppsFlyerManagerIfDoesNotExist("Creating AppsFlyerManager from PopupPrivacyConfirmation (player accepted privacy policy)");

		// Saves right after setting the flag, so the acceptance is kept across restarts.
		Singleton<PlayerDataManager>.Instance.SaveData();

		Singleton<PopupManager>.Instance.DismissPopup();
	}

	private void HandlePrivacyPolicyClicked()
	{
		Application.OpenURL(Constants.URL_PRIVACY_POLICY);
	}

	private void HandleTermsOfUseClicked()
	{
		Application.OpenURL(Constants.URL_EULA);
	}
	#endregion
}
