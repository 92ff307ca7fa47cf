using System;
using System.Linq;
using UnityEngine;
using PlayFab.ClientModels;
using PlayFab;
using TMPro;

public class PopupSettings : PopupBase
{
	public GameObject mainContentGameObject;
	public GameObject statsSubContentGameObject;
	public GameObject licensesSubContentGameObject;
	public GameObject languagesSubContentGameObject;
	public GameObject importExportSubContentGameObject;
	public GameObject googleGamesSubContentGameObject;
	public GameObject cloudSaveSubContentGameObject;

	public TextMeshPro headingsLabel;

	public tk2dSlicedSprite listBgSprite;
	public SettingsStatsScrollingList statsScrollingList;
	public SettingsLicensesScrollingList licensesScrollingList;

	public tk2dUIItem closeButton;

	public tk2dUILayout uiLayout;

	public tk2dUIToggleButton musicToggleButton;
	public tk2dUIToggleButton soundToggleButton;

	public tk2dUIItem numberFormatButtonUiItem;
	public TextMeshPro numberFormatExampleLabel;

	public tk2dUIItem statsButtonUiItem;
	public tk2dUIItem leaderboardsButtonUiItem;
	public tk2dUIItem achievementsButtonUiItem;
	public tk2dUIItem moreGamesButtonUiItem;
	public tk2dUIItem facebookButtonUiItem;
	public tk2dUIItem twitterButtonUiItem;
	public tk2dUIItem licensesButtonUiItem;
	public tk2dUIItem fpsButtonUiItem;
	public TextMeshPro fpsLabel;
	public tk2dUIItem leaveReviewButtonUiItem;
	public tk2dUIItem restorePurchasesButtonUiItem;
	public tk2dUIItem googleGamesButtonUiItem;
	public tk2dUIItem changeLanguageButtonUiItem;
	public tk2dSprite curLanguageFlagSprite;
	public tk2dUIItem importExportButtonUiItem;
	public TextMeshPro gameVersionLabel;
	public tk2dUIItem privacyPolicyButtonUiItem;
	public tk2dUIItem termsOfUseButtonUiItem;
	public tk2dUIItem cloudSaveButtonUiItem;

	// Languages
	public tk2dUIItem changeLanguageToEnglishButtonUiItem;
	public tk2dUIItem changeLanguageToBrazilianPortugueseButtonUiItem;
	public tk2dUIItem changeLanguageToRussianButtonUiItem;
	public tk2dUIItem changeLanguageToFrenchButtonUiItem;
	public tk2dUIItem changeLanguageToGermanButtonUiItem;
	public tk2dUIItem changeLanguageToItalianButtonUiItem;
	public tk2dUIItem changeLanguageToSpanishLatinAmericaButtonUiItem;

	// Import Export
	public tk2dUIItem exportSaveButtonUiItem;
	public tk2dUIItem importSaveButtonUiItem;

	// Google Games
	public tk2dUIItem googleGamesSignInOutButtonUiItem;
	public TextMeshPro googleGamesSignInOutButtonLabel;
	public TextMeshPro googleGamesStatusLabel;

	// Cloud Save
	public TextMeshPro cloudGameStatusLabel;
	public GameObject cloudGameSaveInfoGameObject;
	public TextMeshPro cloudGameSaveInfoLabel;
	public tk2dUIItem cloudGameSaveButtonUiItem;
	public tk2dUIItem cloudGameLoadButtonUiItem;
	public UpDownDisabledButton cloudGameSaveUpDownDisabledButton;
	public UpDownDisabledButton cloudGameLoadUpDownDisabledButton;
	public tk2dUIItem openAppStoreButtonUiItem;
	public TextMeshPro openAppStoreButtonLabel;
	bool mValidCloudDataToLoadFound = false;

	public tk2dSprite achievementIconSprite;
	public tk2dSprite leaderboardIconSprite;

	double mNumberFormatExampleNumber = 123456;

	bool mShowingSubContent = false;
	GameObject mSubContentGameObject;

	void OnEnable()
	{
		closeButton.OnClick += HandleCloseClicked;
		musicToggleButton.OnToggle += MusicToggled;
		soundToggleButton.OnToggle += SoundToggled;
		numberFormatButtonUiItem.OnClick += HandleNumberFormatButtonClicked;
		statsButtonUiItem.OnClick += HandleStatsButtonClicked;
		leaderboardsButtonUiItem.OnClick += HandleLeaderboardsButtonClicked;
		achievementsButtonUiItem.OnClick += HandleAchievementsButtonClicked;
		moreGamesButtonUiItem.OnClick += HandleMoreGamesButtonClicked;
		facebookButtonUiItem.OnClick += HandleFacebookButtonClicked;
		twitterButtonUiItem.OnClick += HandleTwitterButtonClicked;
		licensesButtonUiItem.OnClick += HandleLicensesButtonClicked;
		fpsButtonUiItem.OnClick += HandleFpsButtonClicked;
		leaveReviewButtonUiItem.OnClick += HandleLeaveReviewClicked;
		changeLanguageButtonUiItem.OnClick += HandleChangeLanguageClicked;
		restorePurchasesButtonUiItem.OnClick += HandleRestorePurchasesButtonClicked;
		importExportButtonUiItem.OnClick += HandleImportExportButtonClicked;
		privacyPolicyButtonUiItem.OnClick += HandlePrivacyPolicyButtonClicked;
		termsOfUseButtonUiItem.OnClick += HandleTermsOfUseButtonClicked;
		cloudSaveButtonUiItem.OnClick += HandleCloudSaveButtonClicked;
		changeLanguageToEnglishButtonUiItem.OnClick += HandleChangeLanguageToEnglishClicked;
		changeLanguageToBrazilianPortugueseButtonUiItem.OnClick += HandleChangeLanguageToBrazilianPortugueseClicked;
		changeLanguageToRussianButtonUiItem.OnClick += HandleChangeLanguageToRussianClicked;
		changeLanguageToFrenchButtonUiItem.OnClick += HandleChangeLanguageToFrenchClicked;
		changeLanguageToGermanButtonUiItem.OnClick += HandleChangeLanguageToGermanClicked;
		changeLanguageToItalianButtonUiItem.OnClick += HandleChangeLanguageToItalianClicked;
		changeLanguageToSpanishLatinAmericaButtonUiItem.OnClick += HandleChangeLanguageToSpanishLatinAmericaClicked;
		exportSaveButtonUiItem.OnClick += HandleExportSaveButtonClicked;
		importSaveButtonUiItem.OnClick += HandleImportSaveButtonClicked;
		cloudGameSaveButtonUiItem.OnClick += HandleCloudGameSaveButtonClicked;
		cloudGameLoadButtonUiItem.OnClick += HandleCloudGameLoadButtonClicked;
		openAppStoreButtonUiItem.OnClick += HandleOpenAppStoreButtonClicked;
		PlayFabManager.OnRetrievedCloudDataInfoOnly += HandleRetrievedCloudDataInfoOnly;
		PlayFabManager.OnDataSavedToCloud += HandleDataSavedToCloud;
		PlayFabManager.OnDataLoadedFromCloud += HandleDataLoadedFromCloud;
		googleGamesButtonUiItem.OnClick += HandleGoogleGamesButtonClicked;
		googleGamesSignInOutButtonUiItem.OnClick += HandleGoogleGamesSignInOutButtonClicked;

		GameCenterManagerAndroid.OnPlayerSignedIn += HandleGoogleGamesPlayerSignedIn;
	}

	// https://stackoverflow.com/questions/4957398/how-do-i-unsubscribe-all-the-event-handlers-from-an-event
	void OnDisable()
	{
		closeButton.OnClick -= HandleCloseClicked;
		musicToggleButton.OnToggle -= MusicToggled;
		soundToggleButton.OnToggle -= SoundToggled;
		numberFormatButtonUiItem.OnClick -= HandleNumberFormatButtonClicked;
		statsButtonUiItem.OnClick -= HandleStatsButtonClicked;
		leaderboardsButtonUiItem.OnClick -= HandleLeaderboardsButtonClicked;
		achievementsButtonUiItem.OnClick -= HandleAchievementsButtonClicked;
		moreGamesButtonUiItem.OnClick -= HandleMoreGamesButtonClicked;
		facebookButtonUiItem.OnClick -= HandleFacebookButtonClicked;
		twitterButtonUiItem.OnClick -= HandleTwitterButtonClicked;
		licensesButtonUiItem.OnClick -= HandleLicensesButtonClicked;
		fpsButtonUiItem.OnClick -= HandleFpsButtonClicked;
		leaveReviewButtonUiItem.OnClick -= HandleLeaveReviewClicked;
		changeLanguageButtonUiItem.OnClick -= HandleChangeLanguageClicked;
		restorePurchasesButtonUiItem.OnClick -= HandleRestorePurchasesButtonClicked;
		importExportButtonUiItem.OnClick -= HandleImportExportButtonClicked;
		privacyPolicyButtonUiItem.OnClick -= HandlePrivacyPolicyButtonClicked;
		termsOfUseButtonUiItem.OnClick -= HandleTermsOfUseButtonClicked;
		cloudSaveButtonUiItem.OnClick -= HandleCloudSaveButtonClicked;
		changeLanguageToEnglishButtonUiItem.OnClick -= HandleChangeLanguageToEnglishClicked;
		changeLanguageToBrazilianPortugueseButtonUiItem.OnClick -= HandleChangeLanguageToBrazilianPortugueseClicked;
		changeLanguageToRussianButtonUiItem.OnClick -= HandleChangeLanguageToRussianClicked;
		changeLanguageToFrenchButtonUiItem.OnClick -= HandleChangeLanguageToFrenchClicked;
		changeLanguageToGermanButtonUiItem.OnClick -= HandleChangeLanguageToGermanClicked;
		changeLanguageToItalianButtonUiItem.OnClick -= HandleChangeLanguageToItalianClicked;
		changeLanguageToSpanishLatinAmericaButtonUiItem.OnClick -= HandleChangeLanguageToSpanishLatinAmericaClicked;
		exportSaveButtonUiItem.OnClick -= HandleExportSaveButtonClicked;
		importSaveButtonUiItem.OnClick -= HandleImportSaveButtonClicked;
		cloudGameSaveButtonUiItem.OnClick -= HandleCloudGameSaveButtonClicked;
		cloudGameLoadButtonUiItem.OnClick -= HandleCloudGameLoadButtonClicked;
		openAppStoreButtonUiItem.OnClick -= HandleOpenAppStoreButtonClicked;
		PlayFabManager.OnRetrievedCloudDataInfoOnly -= HandleRetrievedCloudDataInfoOnly;
		PlayFabManager.OnDataSavedToCloud -= HandleDataSavedToCloud;
		PlayFabManager.OnDataLoadedFromCloud -= HandleDataLoadedFromCloud;
		googleGamesButtonUiItem.OnClick -= HandleGoogleGamesButtonClicked;
		googleGamesSignInOutButtonUiItem.OnClick -= HandleGoogleGamesSignInOutButtonClicked;

		GameCenterManagerAndroid.OnPlayerSignedIn -= HandleGoogleGamesPlayerSignedIn;
	}

	void MusicToggled(tk2dUIToggleButton toggleButton)
	{
		if (toggleButton.IsOn)
		{
			PlayerDataManager.Instance.musicEnabled = true;
		}
		else
		{
			PlayerDataManager.Instance.musicEnabled = false;
		}
	}

	void SoundToggled(tk2dUIToggleButton toggleButton)
	{
		if (toggleButton.IsOn)
		{
			PlayerDataManager.Instance.soundEnabled = true;
		}
		else
		{
			PlayerDataManager.Instance.soundEnabled = false;
		}
	}

	void HandleNumberFormatButtonClicked()
	{
		PlayerDataManager.Instance.SetUseScientificNotation(!PlayerDataManager.Instance.useScientificNotation);
		RefreshUi();
	}

	void HandleStatsButtonClicked()
	{
		statsScrollingList.UpdateStats();
		ShowSubContent(statsSubContentGameObject, L.Get("SettingsStats"));
	}

	void HandleLeaderboardsButtonClicked()
	{
		if (GameCenterManagerBase.manager.gameCenterActive)
		{
			GameCenterManagerBase.manager.ShowLeaderboards();
		}
		else
		{
			DialogDataMessageOneButton dialogData = new DialogDataMessageOneButton(L.Get("NotSignedInGoogleGamesLeaderboards"), UiTransitionType.Grow);
			ModalDialogManager.Instance.ShowDialog<DialogMessageOneButton>("Leaderboards button pressed - not signed in Google Play Games", dialogData);
		}
	}

	void HandleAchievementsButtonClicked()
	{
		if (GameCenterManagerBase.manager.gameCenterActive)
		{
			GameCenterManagerBase.manager.ShowAchievements();
		}
		else
		{
			DialogDataMessageOneButton dialogData = new DialogDataMessageOneButton(L.Get("NotSignedInGoogleGamesAchievements"), UiTransitionType.Grow);
			ModalDialogManager.Instance.ShowDialog<DialogMessageOneButton>("Achievements button pressed - not signed in Google Play Games", dialogData);
		}
	}

	void HandleMoreGamesButtonClicked()
	{
		Constants.OpenUrlMoreGames();
	}

	void HandleFacebookButtonClicked()
	{
		Constants.OpenUrlFacebook();
	}

	void HandleTwitterButtonClicked()
	{
		Constants.OpenUrlTwitter();
	}

	void HandleLicensesButtonClicked()
	{
		ShowSubContent(licensesSubContentGameObject, L.Get("SettingsLicenses"));
	}

	void HandleFpsButtonClicked()
	{
		PlayerDataManager.Instance.highPerformance = !PlayerDataManager.Instance.highPerformance;
		if (PlayerDataManager.Instance.highPerformance)
		{
			Application.targetFrameRate = 60;
		}
		else
		{
			Application.targetFrameRate = 30;
		}

		UpdateFpsLabel();
	}

	void UpdateFpsLabel()
	{
		if (PlayerDataManager.Instance.highPerformance)
		{
			fpsLabel.text = L.Get("SettingsFps").Replace("[fps]", Application.targetFrameRate.ToString()) + "\n" + L.Get("SettingsFpsHighPerformance");
		}
		else
		{
			fpsLabel.text = L.Get("SettingsFps").Replace("[fps]", Application.targetFrameRate.ToString()) + "\n" + L.Get("SettingsFpsConserveBattery");
		}
	}

	void HandleLeaveReviewClicked()
	{
		DialogDataYesNo dialogData = new DialogDataYesNo(L.Get("DialogLeaveReviewTitle"), L.Get("DialogLeaveReview"), null, LeaveReviewYesCB, L.Get("ButtonNo"), L.Get("ButtonYes"), UiTransitionType.Grow);
		ModalDialogManager.Instance.ShowDialog<DialogYesNo>("Leave review dialog", dialogData);
	}

	void LeaveReviewYesCB()
	{
		ModalDialogManager.Instance.CloseDialog();
		Constants.OpenUrlRateGame();
	}

	void HandleChangeLanguageClicked()
	{
		ShowSubContent(languagesSubContentGameObject, L.Get("LanguageText"));
	}

	void HandleRestorePurchasesButtonClicked()
	{
		DialogDataWaitingForSomething dialogData = new DialogDataWaitingForSomething(L.Get("SettingsRestorePurchasesWaiting"));
		ModalDialogManager.Instance.ShowDialog<DialogWaitingForSomething>("Waiting for restore purchases to complete", dialogData);

		IapManager.Instance.RestorePurchases((bool success) =>
			{
				ModalDialogManager.Instance.CloseDialog();
			}
		);
	}

	void HandleImportExportButtonClicked()
	{
		ShowSubContent(importExportSubContentGameObject, L.Get("SettingsImportExportHeading"));
	}

	void HandlePrivacyPolicyButtonClicked()
	{
		Application.OpenURL(Constants.URL_PRIVACY_POLICY);
	}

	void HandleTermsOfUseButtonClicked()
	{
		Application.OpenURL(Constants.URL_EULA);
	}

	void HandleCloudSaveButtonClicked()
	{
		if (!GameCenterManagerBase.manager.gameCenterActive)
		{
			string text = string.Empty;
			#if UNITY_IOS
			text = L.Get("SettingsCloudNotSignedInGameCenter");
			#else
			text = L.Get("SettingsCloudNotSignedInGoogleGames");
			#endif

			mValidCloudDataToLoadFound = false;

			DialogDataMessageOneButton dialogData = new DialogDataMessageOneButton(text, UiTransitionType.Grow);
			ModalDialogManager.Instance.ShowDialog<DialogMessageOneButton>("Cloud save button pressed - not signed in Google Play Games or Game Center", dialogData);
		}
		else if (!PlayFabManager.Instance.loggedIn)
		{
			mValidCloudDataToLoadFound = false;

			DialogDataMessageOneButton dialogData = new DialogDataMessageOneButton(L.Get("SettingsCloudNotSignedInPlayFab"), UiTransitionType.Grow);
			ModalDialogManager.Instance.ShowDialog<DialogMessageOneButton>("Cloud save button pressed - not logged in to PlayFab", dialogData);
		}
		else
		{
			ShowSubContent(cloudSaveSubContentGameObject, L.Get("SettingsCloudSave"));
			cloudGameStatusLabel.text = L.Get("SettingsCloudWaitingOnCloudData");
			cloudGameSaveInfoLabel.text = string.Empty;
			cloudGameSaveInfoGameObject.SetActive(false);
			cloudGameSaveUpDownDisabledButton.disabled = true;
			cloudGameLoadUpDownDisabledButton.disabled = true;
			openAppStoreButtonUiItem.gameObject.SetActive(false);

			PlayFabManager.Instance.LoadFromCloudInfoOnly();
		}
	}

	void HandleChangeLanguageToEnglishClicked()
	{
		string text = L.Get("LanguageChangeConfirmationDialog").Replace("[language]", L.Get("LanguageNameEnglish"));
		DialogDataYesNo dialogData = new DialogDataYesNo(L.Get("LanguageText"), text, null, HandleConfirmChangeLanguageToEnglishClicked, L.Get("ButtonNo"), L.Get("ButtonYes"), UiTransitionType.Grow);
		ModalDialogManager.Instance.ShowDialog<DialogYesNo>("Change language to english", dialogData);
	}

	void HandleConfirmChangeLanguageToEnglishClicked()
	{
		PlayerDataManager.Instance.SetLanguage(LocLanguageType.English);
		PopupManager.Instance.DismissPopup();
	}

	void HandleChangeLanguageToBrazilianPortugueseClicked()
	{
		string text = L.Get("LanguageChangeConfirmationDialog").Replace("[language]", L.Get("LanguageNameBrazilianPortuguese"));
		DialogDataYesNo dialogData = new DialogDataYesNo(L.Get("LanguageText"), text, null, HandleConfirmChangeLanguageToBrazilianPortugueseClicked, L.Get("ButtonNo"), L.Get("ButtonYes"), UiTransitionType.Grow);
		ModalDialogManager.Instance.ShowDialog<DialogYesNo>("Change language to brazilian portuguese", dialogData);
	}

	void HandleConfirmChangeLanguageToBrazilianPortugueseClicked()
	{
		PlayerDataManager.Instance.SetLanguage(LocLanguageType.BrazilianPortuguese);
		PopupManager.Instance.DismissPopup();
	}

	void HandleChangeLanguageToRussianClicked()
	{
		string text = L.Get("LanguageChangeConfirmationDialog").Replace("[language]", L.Get("LanguageNameRussian"));
		DialogDataYesNo dialogData = new DialogDataYesNo(L.Get("LanguageText"), text, null, HandleConfirmChangeLanguageToRussianClicked, L.Get("ButtonNo"), L.Get("ButtonYes"), UiTransitionType.Grow);
		ModalDialogManager.Instance.ShowDialog<DialogYesNo>("Change language to russian", dialogData);
	}

	void HandleConfirmChangeLanguageToRussianClicked()
	{
		PlayerDataManager.Instance.SetLanguage(LocLanguageType.Russian);
		PopupManager.Instance.DismissPopup();
	}

	void HandleChangeLanguageToFrenchClicked()
	{
		string text = L.Get("LanguageChangeConfirmationDialog").Replace("[language]", L.Get("LanguageNameFrench"));
		DialogDataYesNo dialogData = new DialogDataYesNo(L.Get("LanguageText"), text, null, HandleConfirmChangeLanguageToFrenchClicked, L.Get("ButtonNo"), L.Get("ButtonYes"), UiTransitionType.Grow);
		ModalDialogManager.Instance.ShowDialog<DialogYesNo>("Change language to french", dialogData);
	}

	void HandleConfirmChangeLanguageToFrenchClicked()
	{
		PlayerDataManager.Instance.SetLanguage(LocLanguageType.French);
		PopupManager.Instance.DismissPopup();
	}

	void HandleChangeLanguageToGermanClicked()
	{
		string text = L.Get("LanguageChangeConfirmationDialog").Replace("[language]", L.Get("LanguageNameGerman"));
		DialogDataYesNo dialogData = new DialogDataYesNo(L.Get("LanguageText"), text, null, HandleConfirmChangeLanguageToGermanClicked, L.Get("ButtonNo"), L.Get("ButtonYes"), UiTransitionType.Grow);
		ModalDialogManager.Instance.ShowDialog<DialogYesNo>("Change language to german", dialogData);
	}

	void HandleConfirmChangeLanguageToGermanClicked()
	{
		PlayerDataManager.Instance.SetLanguage(LocLanguageType.German);
		PopupManager.Instance.DismissPopup();
	}

	void HandleChangeLanguageToItalianClicked()
	{
		string text = L.Get("LanguageChangeConfirmationDialog").Replace("[language]", L.Get("LanguageNameItalian"));
		DialogDataYesNo dialogData = new DialogDataYesNo(L.Get("LanguageText"), text, null, HandleConfirmChangeLanguageToItalianClicked, L.Get("ButtonNo"), L.Get("ButtonYes"), UiTransitionType.Grow);
		ModalDialogManager.Instance.ShowDialog<DialogYesNo>("Change language to italian", dialogData);
	}

	void HandleConfirmChangeLanguageToItalianClicked()
	{
		PlayerDataManager.Instance.SetLanguage(LocLanguageType.Italian);
		PopupManager.Instance.DismissPopup();
	}

	void HandleChangeLanguageToSpanishLatinAmericaClicked()
	{
		string text = L.Get("LanguageChangeConfirmationDialog").Replace("[language]", L.Get("LanguageNameSpanish"));
		DialogDataYesNo dialogData = new DialogDataYesNo(L.Get("LanguageText"), text, null, HandleConfirmChangeLanguageToSpanishLatinAmericaClicked, L.Get("ButtonNo"), L.Get("ButtonYes"), UiTransitionType.Grow);
		ModalDialogManager.Instance.ShowDialog<DialogYesNo>("Change language to spanish (latin america)", dialogData);
	}

	void HandleConfirmChangeLanguageToSpanishLatinAmericaClicked()
	{
		PlayerDataManager.Instance.SetLanguage(LocLanguageType.SpanishLatinAmerica);
		PopupManager.Instance.DismissPopup();
	}

	void HandleExportSaveButtonClicked()
	{
		string currentGameSaveBase64 = PlayerDataManager.Instance.GetCurrentGameSaveAsBase64();

		byte[] bytes = System.Convert.FromBase64String(currentGameSaveBase64);
		byte[] encrypted = EncryptDecrypt(bytes, 143);
		byte[] compressed = CLZF2.Compress(encrypted);
		string compressedBase64 = System.Convert.ToBase64String(compressed);

		string clipboardString = string.Format("#{0}#", compressedBase64);

		UniClipboard.SetText(clipboardString);

		DialogDataMessageOneButton dialogData = new DialogDataMessageOneButton(L.Get("ImportExportDialogDataExported"), UiTransitionType.Grow);
		ModalDialogManager.Instance.ShowDialog<DialogMessageOneButton>("Export save file - data copied to clipboard", dialogData);
	}

	void HandleImportSaveButtonClicked()
	{
		string clipboardString = UniClipboard.GetText();
		clipboardString = (clipboardString ?? string.Empty).Trim();

		if (clipboardString.Length == 0 || !clipboardString[0].Equals('#') || !clipboardString[clipboardString.Length - 1].Equals('#'))
		{
			ShowInvalidImportDataDialog();
			return;
		}

		clipboardString = clipboardString.Replace("#", string.Empty);

		try
		{
			byte[] compressed = System.Convert.FromBase64String(clipboardString);
			byte[] decompressed = CLZF2.Decompress(compressed);
			byte[] decrypted = EncryptDecrypt(decompressed, 143);
			string restoredBase64 = System.Convert.ToBase64String(decrypted);

			DataAccount dataAccount = new DataAccount();
			GameSave gameSave = new GameSave();
			if (GameSaveManager.ExtractSaveDataFromBase64String(restoredBase64, ref dataAccount, ref gameSave, false))
			{
				if (dataAccount.saveFileVersion > GameSaveManager.GAME_SAVE_FILE_VERSION)
				{
					DialogDataMessageOneButton versionMismatchDialogData = new DialogDataMessageOneButton(L.Get("ImportExportDialogVersionMismatch"), UiTransitionType.Grow);
					ModalDialogManager.Instance.ShowDialog<DialogMessageOneButton>("Import save file - import data newer than game version", versionMismatchDialogData);
				}
				else
				{
					string text = L.Get("ImportExportDialogImportConfirmation").Replace("[cur_play_time]", GameStatTypeWrapper.FormatValueForDisplay(GameStatType.PLAY_TIME, PlayerDataManager.Instance.ReadStat(GameStatType.PLAY_TIME))).Replace("[import_play_time]", GameStatTypeWrapper.FormatValueForDisplay(GameStatType.PLAY_TIME, gameSave.statsData.ReadValue(GameStatType.PLAY_TIME)));
					DialogDataYesNo dialogData = new DialogDataYesNo(L.Get("SettingsImportExportImport"), text, null, ()=>
						{
							PlayerDataManager.Instance.SetPendingBase64SaveDataToImport(restoredBase64);
							PopupManager.Instance.DismissPopup();
							SceneManagerFentatra.Instance.ChangeScene(SceneType.ClickGame, false);
						}, L.Get("ButtonNo"), L.Get("ButtonYes"), UiTransitionType.Grow);
					ModalDialogManager.Instance.ShowDialog<DialogYesNo>("Confirm save data import", dialogData);
				}
			}
			else
			{
				ShowInvalidImportDataDialog();
			}
		}
		catch (Exception)
		{
			ShowInvalidImportDataDialog();
		}
	}

	void ShowInvalidImportDataDialog()
	{
		DialogDataMessageOneButton dialogData = new DialogDataMessageOneButton(L.Get("ImportExportDialogInvalidData"), UiTransitionType.Grow);
		ModalDialogManager.Instance.ShowDialog<DialogMessageOneButton>("Import save file - import data is invalid", dialogData);
	}

	public static byte[] EncryptDecrypt(byte[] value, byte key)
	{
		int valueLength = value.Length;

		for (int i = 0; i < valueLength; i++)
		{
			value[i] = (byte)(value[i] ^ key);
		}

		return value;
	}

	void HandleGoogleGamesButtonClicked()
	{
		ShowSubContent(googleGamesSubContentGameObject, L.Get("SettingsGoogleGamesHeading"));
		UpdateGoogleGamesStatusLabel(GameCenterManagerBase.manager.GetStatus());
		UpdateGoogleGamesSignInOutButtonLabel();
	}

	void HandleGoogleGamesSignInOutButtonClicked()
	{
		if (GameCenterManagerBase.manager.gameCenterActive)
		{
			GameCenterManagerBase.manager.SignOut();
			UpdateGoogleGamesStatusLabel(GameCenterManagerBase.manager.GetStatus());
			UpdateGoogleGamesSignInOutButtonLabel();
		}
		else
		{
			GameCenterManagerBase.manager.SignIn();
			UpdateGoogleGamesStatusLabel(GameCenterManagerBase.manager.GetStatus());
		}
	}

	void HandleGoogleGamesPlayerSignedIn(bool success)
	{
		UpdateGoogleGamesStatusLabel(GameCenterManagerBase.manager.GetStatus());
		UpdateGoogleGamesSignInOutButtonLabel();
	}

	void UpdateGoogleGamesStatusLabel(GameCenterManagerStatusType status)
	{
		switch (status)
		{
			case GameCenterManagerStatusType.SignedOut:
				googleGamesStatusLabel.text = L.Get("SettingsGoogleGamesStatusSignedOut");
				break;
			case GameCenterManagerStatusType.SignedIn:
				if (GameCenterManagerBase.manager.gameCenterActive)
				{
					googleGamesStatusLabel.text = L.Get("SettingsGoogleGamesStatusSignedIn").Replace("[name]", GameCenterManagerBase.manager.userName);
				}
				else
				{
					googleGamesStatusLabel.text = L.Get("SettingsGoogleGamesStatusSignedOut");
				}

				break;
			case GameCenterManagerStatusType.SigningIn:
				googleGamesStatusLabel.text = L.Get("SettingsGoogleGamesStatusSigningIn");
				break;
		}
	}

	void UpdateGoogleGamesSignInOutButtonLabel()
	{
		if (GameCenterManagerBase.manager.gameCenterActive)
		{
			googleGamesSignInOutButtonLabel.text = L.Get("SettingsGoogleGamesSignOutButtonLabel");
		}
		else
		{
			googleGamesSignInOutButtonLabel.text = L.Get("SettingsGoogleGamesSignInButtonLabel");
		}
	}

	void HandleCloudGameSaveButtonClicked()
	{
		DialogDataYesNo dialogData = new DialogDataYesNo(L.Get("SettingsCloudSaveConfirmDialogHeading"), L.Get("SettingsCloudSaveConfirm"), null, () =>
			{
				cloudGameStatusLabel.text = L.Get("SettingsCloudUploadingToCloud");
				cloudGameSaveUpDownDisabledButton.disabled = true;
				cloudGameLoadUpDownDisabledButton.disabled = true;
				PlayFabManager.Instance.SaveToCloud(false);
			}, L.Get("ButtonNo"), L.Get("ButtonYes"), UiTransitionType.Grow);
		ModalDialogManager.Instance.ShowDialog<DialogYesNo>("Confirm upload to cloud", dialogData);
	}

	void HandleCloudGameLoadButtonClicked()
	{
		cloudGameSaveUpDownDisabledButton.disabled = true;
		cloudGameLoadUpDownDisabledButton.disabled = true;
		PlayFabManager.Instance.LoadFromCloud();
	}

	void HandleOpenAppStoreButtonClicked()
	{
		Constants.OpenUrlGamePage();
	}

	void HandleRetrievedCloudDataInfoOnly(CloudDataRetrievedStatus cloudDataRetrievedStatus, GameSaveMinimalInfo cloudGameSaveData, DataAccount accountData, GameSave gameSave)
	{
		if (cloudDataRetrievedStatus == CloudDataRetrievedStatus.CloudDataNewerThanLocalGameSaveVersion)
		{
			#if UNITY_IOS
			cloudGameStatusLabel.text = L.Get("SettingsCloudDataNewerThanLocalGameVersionIos");
			openAppStoreButtonLabel.text = L.Get("SettingsCloudOpenAppStore");
			#else
			cloudGameStatusLabel.text = L.Get("SettingsCloudDataNewerThanLocalGameVersionAndroid");
			openAppStoreButtonLabel.text = L.Get("SettingsCloudOpenGooglePlay");
			#endif

			cloudGameSaveInfoGameObject.SetActive(false);

			mValidCloudDataToLoadFound = false;
			cloudGameSaveUpDownDisabledButton.disabled = true;
			cloudGameLoadUpDownDisabledButton.disabled = true;
			openAppStoreButtonUiItem.gameObject.SetActive(true);
		}
		else
		{
			cloudGameSaveUpDownDisabledButton.disabled = false;

			if (cloudDataRetrievedStatus == CloudDataRetrievedStatus.Success && cloudGameSaveData != null && accountData != null && gameSave != null)
			{
				cloudGameLoadUpDownDisabledButton.disabled = false;
				mValidCloudDataToLoadFound = true;
			}

			if (cloudGameSaveData != null)
			{
				cloudGameStatusLabel.text = string.Empty;
				cloudGameSaveInfoGameObject.SetActive(true);
				cloudGameSaveInfoLabel.text = L.Get("CloudSaveImportDialogCloudSaveFileInfo").Replace
					(
						"[play_time]", Helpers.FormatTimeHoursMinutesAndSeconds(cloudGameSaveData.playTimeS, true)
					).Replace
					(
						"[fossils]", Math.Floor(cloudGameSaveData.fossils).SpecialFormat()
					).Replace
					(
						"[big_bangs]", cloudGameSaveData.numTimesPrestiged.ToString()
					).Replace
					(
						"[version]", cloudGameSaveData.gameSaveVersion.ToString()
					);
			}
			else
			{
				cloudGameStatusLabel.text = L.Get("SettingsCloudDataNotFound");
			}
		}
	}

	void HandleDataSavedToCloud(bool gameSaved, GameSaveMinimalInfo cloudGameSaveData)
	{
		if (cloudGameSaveData != null)
		{
			cloudGameStatusLabel.text = L.Get("SettingsCloudDataUploadedToCloud");
			cloudGameSaveInfoGameObject.SetActive(true);
			cloudGameSaveInfoLabel.text = L.Get("CloudSaveImportDialogCloudSaveFileInfo").Replace
				(
					"[play_time]", Helpers.FormatTimeHoursMinutesAndSeconds(cloudGameSaveData.playTimeS, true)
				).Replace
				(
					"[fossils]", Math.Floor(cloudGameSaveData.fossils).SpecialFormat()
				).Replace
				(
					"[big_bangs]", cloudGameSaveData.numTimesPrestiged.ToString()
				).Replace
				(
					"[version]", cloudGameSaveData.gameSaveVersion.ToString()
				);
		}
		else
		{
			cloudGameStatusLabel.text = L.Get("SettingsCloudDataNotUploadedToCloud");
		}

		cloudGameSaveUpDownDisabledButton.disabled = false;

		if (gameSaved)
		{
			mValidCloudDataToLoadFound = true;
		}

		cloudGameLoadUpDownDisabledButton.disabled = !mValidCloudDataToLoadFound;
	}

	void HandleDataLoadedFromCloud()
	{
		cloudGameSaveUpDownDisabledButton.disabled = false;
		cloudGameLoadUpDownDisabledButton.disabled = !mValidCloudDataToLoadFound;
	}

	void HandleCloseClicked()
	{
		if (mShowingSubContent)
		{
			HideSubContent();
		}
		else
		{
			PopupManager.Instance.DismissPopup();
		}
	}

	public override void SetData(IGuiData thePopupData)
	{
		float fullScreenHeightToUse = CalculateFullScreenPopupHeightToUse();
		float yOffset = 5f;

		uiLayout.SetBounds(new Vector3(5f, yOffset, 0f), new Vector3(352f, yOffset + fullScreenHeightToUse));

		base.SetData(thePopupData);

		musicToggleButton.IsOn = PlayerDataManager.Instance.musicEnabled;
		soundToggleButton.IsOn = PlayerDataManager.Instance.soundEnabled;

		statsScrollingList.SetVisibleAreaLength(listBgSprite.GetHeight() - statsScrollingList.itemGapVertical);
		licensesScrollingList.SetVisibleAreaLength(listBgSprite.GetHeight() - licensesScrollingList.itemGapVertical);

		statsSubContentGameObject.SetActive(false);
		licensesSubContentGameObject.SetActive(false);
		languagesSubContentGameObject.SetActive(false);
		importExportSubContentGameObject.SetActive(false);
		googleGamesSubContentGameObject.SetActive(false);
		cloudSaveSubContentGameObject.SetActive(false);

		headingsLabel.text = L.Get("SettingsHeading");
		UpdateFpsLabel();

		#if UNITY_IOS
		gameVersionLabel.text = L.Get("GameVersion").Replace("[version]", Constants.GAME_VERSION);
		restorePurchasesButtonUiItem.gameObject.SetActive(true);
		googleGamesButtonUiItem.gameObject.SetActive(false);
		achievementIconSprite.SetSprite("settings_icon_achievements_game_center");
		leaderboardIconSprite.SetSprite("settings_icon_leaderboards_game_center");
		#elif UNITY_ANDROID
		gameVersionLabel.text = L.Get("GameVersion").Replace("[version]", Constants.GAME_VERSION);
		restorePurchasesButtonUiItem.gameObject.SetActive(false);
		googleGamesButtonUiItem.gameObject.SetActive(true);
		UpdateGoogleGamesStatusLabel(GameCenterManagerBase.manager.GetStatus());
		UpdateGoogleGamesSignInOutButtonLabel();
		achievementIconSprite.SetSprite("settings_icon_achievements_google_play");
		leaderboardIconSprite.SetSprite("settings_icon_leaderboards_google_play");
		#endif

		UpdateLanguageFlagSprite();

		RefreshUi();
	}

	void RefreshUi()
	{
		numberFormatExampleLabel.text = L.Get("SettingsNumberFormat").Replace("[example]", mNumberFormatExampleNumber.SpecialFormat());
	}

	void UpdateLanguageFlagSprite()
	{
		switch (PlayerDataManager.Instance.currentLanguage)
		{
			case LocLanguageType.English:
				curLanguageFlagSprite.SetSprite("settings_flag_england");
				break;
			case LocLanguageType.BrazilianPortuguese:
				curLanguageFlagSprite.SetSprite("settings_flag_brazil");
				break;
			case LocLanguageType.Russian:
				curLanguageFlagSprite.SetSprite("settings_flag_russia");
				break;
			case LocLanguageType.French:
				curLanguageFlagSprite.SetSprite("settings_flag_france");
				break;
			case LocLanguageType.German:
				curLanguageFlagSprite.SetSprite("settings_flag_germany");
				break;
			case LocLanguageType.Italian:
				curLanguageFlagSprite.SetSprite("settings_flag_italy");
				break;
			case LocLanguageType.SpanishLatinAmerica:
				curLanguageFlagSprite.SetSprite("settings_flag_spain");
				break;
			default:
				Debug.LogError("PopupSettings.UpdateLanguageFlagSprite - unhandled LocLanguageType {0}", PlayerDataManager.Instance.currentLanguage);
				break;
		}
	}

	void ShowSubContent(GameObject subContentGameObject, string headingText)
	{
		mainContentGameObject.gameObject.SetActive(false);
		subContentGameObject.gameObject.SetActive(true);
		mSubContentGameObject = subContentGameObject;
		mShowingSubContent = true;

		headingsLabel.text = headingText;
	}

	void HideSubContent()
	{
		mainContentGameObject.gameObject.SetActive(true);
		mSubContentGameObject.gameObject.SetActive(false);
		mSubContentGameObject = null;
		mShowingSubContent = false;

		headingsLabel.text = L.Get("SettingsHeading");

		UpdateLanguageFlagSprite();
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape) && !ModalDialogManager.Instance.dialogIsShowing && !CalloutManager.Instance.calloutIsShowing)
		{
			HandleCloseClicked();
		}
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
	}
}
