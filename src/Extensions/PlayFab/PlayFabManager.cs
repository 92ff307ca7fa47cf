/*
 * Keeps one compressed game save per player in PlayFab user data under a single key, logging in
 * with the social user's id once Google Play or Game Center sign-in succeeds. A successful login
 * stores the PlayFab id, which is all loggedIn checks. It then syncs the title display name and
 * schedules a first sync a few seconds later. After that, Update starts further auto syncs on a
 * timer, while a counter caps the number of save attempts in each short window. Loading and saving
 * both fetch the stored save first, decode it through GameSaveManager and compare a small summary
 * of local and cloud progress. The result then goes to static events, a dialog or an upload of the
 * local save. Session ticket or authentication errors log out and log in again before failure is
 * reported.
 */
using PlayFab;
using UnityEngine;
using System.Collections.Generic;
using PlayFab.ClientModels;
#pragma warning disable 0618


/* when needing to re-log in, just call ReLoginAndSyncWithPlayFab. Re-logging
 * is required in the session ticket expires (every 24 hrs or so)*/

public class GameSaveMinimalInfo {
    /// <summary>
    /// Read from the PLAY_TIME stat; CloudIsNewer compares it as the last of its three tests.
    /// </summary>
    public int playTimeS;
    /// <summary>
    /// Callers pass the floored fossil count, so a summary never carries a fractional part.
    /// CloudIsNewer ignores this field, so it only reaches listeners and dialogs.
    /// </summary>
    public double fossils;
    public int numTimesPrestiged;
    /// <summary>
    /// The local side fills this with GameSaveManager.GAME_SAVE_FILE_VERSION, and the cloud side
    /// with the decoded saveFileVersion. CloudIsNewer tests it first.
    /// </summary>
    public int gameSaveVersion;

    public GameSaveMinimalInfo(int playTimeS, double fossils, int numTimesPrestiged, int gameSaveVersion) {
        this.playTimeS = playTimeS;
        this.fossils = fossils;
        this.numTimesPrestiged = numTimesPrestiged;
        this.gameSaveVersion = gameSaveVersion;
    }
}

public class PlayFabManager : PersistentSingleton<PlayFabManager> {
    public delegate void DataLoadedFromCloud();
    public delegate void DataSavedToCloud(bool gameSaved, GameSaveMinimalInfo cloudGameSaveData);
    /// <summary>
    /// Every argument after the status defaults to null, so the failure and version-mismatch calls
    /// pass only the status and listeners must expect nulls.
    /// </summary>
    public delegate void RetrievedCloudDataInfoOnly(
        CloudDataRetrievedStatus cloudDataRetrievedStatus,
        GameSaveMinimalInfo cloudGameSaveData = null,
        DataAccount accountData = null,
        GameSave gameSave = null);
    /// <summary>
    /// Each raising site checks the event for null first, because invoking a static event with no
    /// subscribers would throw.
    /// </summary>
    public static event RetrievedCloudDataInfoOnly OnRetrievedCloudDataInfoOnly;
    public static event DataLoadedFromCloud OnDataLoadedFromCloud;
    public static event DataSavedToCloud OnDataSavedToCloud;

    private const string PLAYFAB_EDITOR_CUSTOM_TEST_ID = "PlayFabEditorTest1";
    private const string CLOUD_SAVE_NAME = "savegame";
    /// <summary>
    /// Delay in seconds before the Invoke-scheduled first sync that follows a successful login.
    /// </summary>
    private const float SECONDS_BEFORE_INITIAL_CLOUD_SAVE = 5f;
    /// <summary>
    /// Interval for auto syncs, counted in unscaled seconds by Update while logged in.
    /// </summary>
    private const float SECONDS_BETWEEN_AUTO_CLOUD_SAVES = 120f;
    /// <summary>
    /// Compared with an int counter. Example: four save attempts within one 15 s window proceed,
    /// and the fifth immediately reports OnDataSavedToCloud(false, null).
    /// </summary>
    private const float MAX_CLOUD_SAVES_PER_TIME_PERIOD = 4f;
    /// <summary>
    /// Window length after which Update clears the save counter. The window only advances while
    /// logged in.
    /// </summary>
    private const float RESET_CLOUD_SAVES_COUNT_SECONDS = 15f;

    /// <summary>
    /// Null or empty means logged out. ProcessLoginResultAndSync sets it and LogOut clears it.
    /// </summary>
    private string mPlayFabId;
    /// <summary>
    /// Accumulates unscaled time for auto syncs. It resets when an auto sync is due and on LogOut,
    /// but not after manual saves.
    /// </summary>
    private float mTimeSinceLastCloudSaveS;
    private float mMaxCloudSavesElapsedS;
    private int mNumCloudSavesThisPeriod;

    /// <summary>
    /// Subscribing here and unsubscribing in OnDisable keeps a disabled manager from reacting to
    /// sign-in events and avoids duplicate handlers when it is re-enabled.
    /// </summary>
    private void OnEnable() {
        GameCenterManagerAndroid.OnPlayerSignedIn += HandlePlayerSignedInGameCenterOrGoogleGames;
        GameCenterManagerAndroid.OnPlayerSignedOut += HandlePlayerSignedOutGoogleGames;
    }

    private void OnDisable() {
        GameCenterManagerAndroid.OnPlayerSignedIn -= HandlePlayerSignedInGameCenterOrGoogleGames;
        GameCenterManagerAndroid.OnPlayerSignedOut -= HandlePlayerSignedOutGoogleGames;
    }

    #region Login and Sync game save data to PlayFab
    /// <summary>
    /// A failed platform sign-in leaves the PlayFab state untouched.
    /// </summary>
    private void HandlePlayerSignedInGameCenterOrGoogleGames(bool success) {
        if(success) {
            // log in to PlayFab if the Google Play or Game Center login was successful
            LoginAndSyncWithPlayFab();
        }
    }

    /// <summary>
    /// Signing out of the platform also drops the PlayFab login and cancels any pending first sync.
    /// </summary>
    private void HandlePlayerSignedOutGoogleGames() {
        LogOut();
    }

    /// <summary>
    /// True as soon as a login result has stored an id. It says nothing about whether the session
    /// ticket is still valid; that is only found out through request errors.
    /// </summary>
    public bool loggedIn {
        get {
            return !string.IsNullOrEmpty(mPlayFabId);
        }
    }

    /// <summary>
    /// Cancels the delayed first sync and resets the auto-save timer. The rate counter and its
    /// window timer are left as they are. With the id cleared, every load or save entry point
    /// reports failure until the next login.
    /// </summary>
    public void LogOut() {
        CancelInvoke("SyncGameStateWithCloudAutoSave");
        mTimeSinceLastCloudSaveS = 0f;
        mPlayFabId = null;
    }

    /// <summary>
    /// LogOut must come first, because LoginAndSyncWithPlayFab returns early while loggedIn is
    /// still true.
    /// </summary>
    private void ReLoginAndSyncWithPlayFab() {
        LogOut();
        LoginAndSyncWithPlayFab();
    }

    /// <summary>
    /// Does nothing when already logged in; otherwise it always takes the Google account path.
    /// </summary>
    public void LoginAndSyncWithPlayFab() {
        if(loggedIn) {
            return;
        }

        LoginAndSyncWithGoogleAccount();
    }

    /// <summary>
    /// CreateAccount is true, so the first login for a social id creates the PlayFab account.
    /// Account info is requested so the result carries the title display name. Login errors are
    /// ignored, which leaves the id unset and loggedIn false.
    /// </summary>
    private void LoginAndSyncWithCustomID(string customId) {
        GetPlayerCombinedInfoRequestParams requestParams = new GetPlayerCombinedInfoRequestParams {
            GetUserAccountInfo = true
        };

        LoginWithCustomIDRequest request = new LoginWithCustomIDRequest {
            TitleId = PlayFabSettings.TitleId,
            CreateAccount = true,
            CustomId = customId,
            InfoRequestParameters = requestParams
        };

        PlayFabClientAPI.LoginWithCustomID(request, ProcessLoginResultAndSync, error => { });
    }

    /// <summary>
    /// Logs in only while the Unity social user is authenticated; otherwise nothing happens and no
    /// event is raised.
    /// </summary>
    private void LoginAndSyncWithGoogleAccount() {
        if(Social.localUser.authenticated) {
            LoginAndSyncWithCustomID(Social.localUser.id);
        }
    }

    private void LoginAndSyncWithGameCenterAccount() {
        if(Social.localUser.authenticated) {
            LoginAndSyncWithCustomID(Social.localUser.id);
        }
    }

    /// <summary>
    /// The id is stored first so that loggedIn is true for the rest of the flow. The title display
    /// name is pushed only when it differs from the social user name, and the outcome of that
    /// update is ignored. Finally the delayed first sync is restarted.
    /// </summary>
    private void ProcessLoginResultAndSync(LoginResult loginResult) {
        mPlayFabId = loginResult.PlayFabId;

        if(loginResult.InfoResultPayload != null) {
            if(loginResult.InfoResultPayload.AccountInfo != null) {
                string playerDisplayName = PlayerDisplayName();
                string titleDisplayName = loginResult.InfoResultPayload.AccountInfo.TitleInfo.DisplayName;
                // The null test comes first because calling Equals on null would throw. Example:
                // stored "Ann" and social "Bob" sends "Bob".
                if(titleDisplayName == null || !titleDisplayName.Equals(playerDisplayName)) {
                    UpdateUserTitleDisplayNameRequest request = new UpdateUserTitleDisplayNameRequest {
                        DisplayName = playerDisplayName,
                    };

                    PlayFabClientAPI.UpdateUserTitleDisplayName(request, result => {
                            },
                            error => {
                            });
                }
            }
        }

        // Cancelling before Invoke keeps repeated logins from queuing several first syncs.
        CancelInvoke("SyncGameStateWithCloudAutoSave");
        Invoke("SyncGameStateWithCloudAutoSave", SECONDS_BEFORE_INITIAL_CLOUD_SAVE);
    }

    /// <summary>
    /// The empty initial value is always overwritten by Social.localUser.userName.
    /// </summary>
    private string PlayerDisplayName() {
        string displayName = string.Empty;
        displayName = Social.localUser.userName;

        return displayName;
    }
    #endregion

    #region Load game save info from cloud
    /// <summary>
    /// Only reports the cloud save through OnRetrievedCloudDataInfoOnly, passing the decoded
    /// objects along; local data and the UI are not touched.
    /// </summary>
    public void LoadFromCloudInfoOnly() {
        if(!loggedIn) {
            if(OnRetrievedCloudDataInfoOnly != null) {
                OnRetrievedCloudDataInfoOnly(CloudDataRetrievedStatus.Fail);
            }

            return;
        }

        // Asks for just the save key of this player.
        GetUserDataRequest request = new GetUserDataRequest {
            PlayFabId = mPlayFabId,
                Keys = new List<string> { CLOUD_SAVE_NAME },
        };

        PlayFabClientAPI.GetUserData(request, result => {
                if(result.Data == null || result.Data.Count == 0) {
                    if(OnRetrievedCloudDataInfoOnly != null) {
                        OnRetrievedCloudDataInfoOnly(CloudDataRetrievedStatus.Fail);
                    }

                    return;
                }

                string cloudSaveStringBase64 = result.Data[CLOUD_SAVE_NAME].Value;
                DataAccount accountData = new DataAccount();
                GameSave gameSave = new GameSave();
                // Decodes into fresh objects passed by ref; the extractor may replace them, which
                // is why accountData is null-checked below.
                bool success = GameSaveManager.ExtractSaveDataFromBase64StringCompressed(
                    cloudSaveStringBase64, ref accountData, ref gameSave);

                // This check runs before the success check, so a save in a newer format is
                // reported as such even when decoding failed, provided account data was read.
                if(accountData != null && accountData.saveFileVersion > GameSaveManager.GAME_SAVE_FILE_VERSION) {
                    if(OnRetrievedCloudDataInfoOnly != null) {
                        OnRetrievedCloudDataInfoOnly(CloudDataRetrievedStatus.CloudDataNewerThanLocalGameSaveVersion);
                    }

                    return;
                }

                if(success) {
                    GameSaveMinimalInfo cloudGameSaveDataTemp =
                        new GameSaveMinimalInfo(gameSave.statsData.ReadValueInt(GameStatType.PLAY_TIME),
                            System.Math.Floor(gameSave.fossils), gameSave.statsData.ReadValueInt(GameStatType.NUM_TIMES_PRESTIGED),
                            accountData.saveFileVersion);

                    if(OnRetrievedCloudDataInfoOnly != null) {
                        OnRetrievedCloudDataInfoOnly(CloudDataRetrievedStatus.Success, cloudGameSaveDataTemp, accountData, gameSave);
                    }
                }
                else {
                    if(OnRetrievedCloudDataInfoOnly != null) {
                        OnRetrievedCloudDataInfoOnly(CloudDataRetrievedStatus.Fail);
                    }
                }
            },
            error => {
                // Both session errors start a re-login and then fall through to default, so
                // listeners still get Fail for this request; the request itself is not retried.
                switch(error.Error) {
                    case PlayFabErrorCode.InvalidSessionTicket:
                        ReLoginAndSyncWithPlayFab();
                        goto default;

                    case PlayFabErrorCode.NotAuthenticated:
                        ReLoginAndSyncWithPlayFab();
                        goto default;
                    default: {
                        if(OnRetrievedCloudDataInfoOnly != null) {
                            OnRetrievedCloudDataInfoOnly(CloudDataRetrievedStatus.Fail);
                        }
                        break;
                    }
                }
            });
    }
    #endregion

    #region Load game save from cloud
    /// <summary>
    /// Runs the full import flow. OnDataLoadedFromCloud fires on every path, including logged out,
    /// missing data and errors, so it marks completion rather than success. It also fires as soon
    /// as the confirmation dialog is shown, before the player answers.
    /// </summary>
    public void LoadFromCloud() {
        if(!loggedIn) {
            if(OnDataLoadedFromCloud != null) {
                OnDataLoadedFromCloud();
            }

            return;
        }

        GetUserDataRequest request = new GetUserDataRequest {
            PlayFabId = mPlayFabId,
                Keys = new List<string> { CLOUD_SAVE_NAME },
        };

        PlayFabClientAPI.GetUserData(
            request,
            result => {
                if(result.Data == null || result.Data.Count == 0) {
                    if(OnDataLoadedFromCloud != null) {
                        OnDataLoadedFromCloud();
                    }
                }
                else {
                    string cloudSaveStringBase64 = result.Data[CLOUD_SAVE_NAME].Value;
                    DataAccount accountData = new DataAccount();
                    GameSave gameSave = new GameSave();

                    if(GameSaveManager.ExtractSaveDataFromBase64StringCompressed(cloudSaveStringBase64, ref accountData, ref gameSave)) {
                        // A save from a newer game version is never imported; the player only sees
                        // a message.
                        if(accountData.saveFileVersion > GameSaveManager.GAME_SAVE_FILE_VERSION) {
                            DialogDataMessageOneButton versionDialogData =
                                new DialogDataMessageOneButton(L.Get("CloudSaveImportDialogVersionMismatch"), UiTransitionType.Grow);

                            Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>(
                                "Load cloud save - cloud data newer than game version",
                                versionDialogData);

                            if(OnDataLoadedFromCloud != null) {
                                OnDataLoadedFromCloud();
                            }

                            return;
                        }

                        GameSaveMinimalInfo localGameSaveData =
                            new GameSaveMinimalInfo(Singleton<PlayerDataManager>.Instance.ReadStatInt(GameStatType.PLAY_TIME),
                                System.Math.Floor(Singleton<PlayerDataManager>.Instance.curFossils),
                                Singleton<PlayerDataManager>.Instance.ReadStatInt(GameStatType.NUM_TIMES_PRESTIGED),
                                GameSaveManager.GAME_SAVE_FILE_VERSION);

                        GameSaveMinimalInfo cloudGameSaveData =
                            new GameSaveMinimalInfo(gameSave.statsData.ReadValueInt(GameStatType.PLAY_TIME),
                            System.Math.Floor(gameSave.fossils), gameSave.statsData.ReadValueInt(GameStatType.NUM_TIMES_PRESTIGED),
                            accountData.saveFileVersion);

                        // cloudIsNewer only goes to the dialog; loading is offered whether or not
                        // the cloud save is ahead.
                        bool cloudIsNewer = CloudIsNewer(localGameSaveData, cloudGameSaveData);
                        DialogDataLoadSaveCloudConfirmation dialogData = new DialogDataLoadSaveCloudConfirmation(true,
                            localGameSaveData, cloudGameSaveData, cloudIsNewer,
                            null,
                            () => {
                                // On confirm, the raw base64 cloud string is queued for import,
                                // then the popup is dismissed and the ClickGame scene reloads
                                // without the loading screen.
                                Singleton<PlayerDataManager>.Instance.SetPendingBase64SaveDataToImportCompressed(cloudSaveStringBase64);
                                
                                Singleton<PopupManager>.Instance.DismissPopup();
                                Singleton<SceneManagerFentatra>.Instance.ChangeScene(SceneType.ClickGame, false);
                            },
                            UiTransitionType.Grow
                        );

                        Singleton<ModalDialogManager>.Instance.ShowDialog<DialogLoadSaveCloudConfirmation>(
                            "Confirm cloud save data import",
                            dialogData);

                        if(OnDataLoadedFromCloud != null) {
                            OnDataLoadedFromCloud();
                        }
                    }
                    else {
                        // Reached when the stored string could not be decoded.
                        ShowInvalidImportDataDialog();

                        if(OnDataLoadedFromCloud != null) {
                            OnDataLoadedFromCloud();
                        }
                    }
                }
            },
            error => {
                // As in LoadFromCloudInfoOnly, a re-login starts and listeners are still told the
                // request finished.
                switch(error.Error) {
                    case PlayFabErrorCode.InvalidSessionTicket:
                        ReLoginAndSyncWithPlayFab();
                        goto default;

                    case PlayFabErrorCode.NotAuthenticated:
                        ReLoginAndSyncWithPlayFab();
                        goto default;
                    default: {
                        if(OnDataLoadedFromCloud != null) {
                            OnDataLoadedFromCloud();
                        }
                        break;
                    }
                }
            });
    }
    #endregion

    #region Sync current game save with cloud
    /// <summary>
    /// Passing false makes a manual save, which asks the player before replacing a cloud save that
    /// looks further ahead.
    /// </summary>
    public void SaveToCloud(bool autoSave) {
        SyncGameStateWithCloud(autoSave);
    }

    /// <summary>
    /// Referred to by name in Invoke and CancelInvoke, so renaming it silently breaks the scheduled
    /// first sync.
    /// </summary>
    private void SyncGameStateWithCloudAutoSave() {
        SyncGameStateWithCloud(true);
    }

    /// <summary>
    /// Decision order after the fetch: no cloud data means upload. An auto save stops silently on a
    /// newer-format cloud save. Undecodable data means upload. When CloudIsNewer holds, an auto
    /// save does nothing and a manual save asks; otherwise the local save is uploaded.
    /// </summary>
    private void SyncGameStateWithCloud(bool autoSave) {
        if(mNumCloudSavesThisPeriod >= MAX_CLOUD_SAVES_PER_TIME_PERIOD) {
            if(OnDataSavedToCloud != null) {
                OnDataSavedToCloud(false, null);
            }

            return;
        }
        else {
            // The count rises before the PlayerDataManager and login checks, so attempts stopped
            // by those checks still use up the window.
            mNumCloudSavesThisPeriod++;
        }

        // Returns without raising any event.
        if(!Singleton<PlayerDataManager>.exists) {
            return;
        }

        if(!loggedIn) {
            if(OnDataSavedToCloud != null) {
                OnDataSavedToCloud(false, null);
            }

            return;
        }

        GetUserDataRequest request = new GetUserDataRequest {
            PlayFabId = mPlayFabId,
                Keys = new List<string> { CLOUD_SAVE_NAME },
        };

        PlayFabClientAPI.GetUserData(
            request,
            result => {
                if(result.Data == null || result.Data.Count == 0) {
                    OverwriteCloudGameState();
                }
                else {
                    string cloudSaveStringBase64 = result.Data[CLOUD_SAVE_NAME].Value;
                    DataAccount accountData = new DataAccount();
                    GameSave gameSave = new GameSave();
                    bool success = GameSaveManager.ExtractSaveDataFromBase64StringCompressed(cloudSaveStringBase64, ref accountData, ref gameSave);

                    // Only auto saves stop here. A manual save goes on, and if decoding succeeded,
                    // the higher cloud version makes CloudIsNewer true and the player is asked.
                    if(autoSave && accountData != null && accountData.saveFileVersion > GameSaveManager.GAME_SAVE_FILE_VERSION) {
                        return;
                    }

                    if(success) {
                        GameSaveMinimalInfo localGameSaveData =
                            new GameSaveMinimalInfo(Singleton<PlayerDataManager>.Instance.ReadStatInt(GameStatType.PLAY_TIME),
                                System.Math.Floor(Singleton<PlayerDataManager>.Instance.curFossils),
                                Singleton<PlayerDataManager>.Instance.ReadStatInt(GameStatType.NUM_TIMES_PRESTIGED),
                                GameSaveManager.GAME_SAVE_FILE_VERSION);

                        GameSaveMinimalInfo cloudGameSaveData =
                            new GameSaveMinimalInfo(gameSave.statsData.ReadValueInt(GameStatType.PLAY_TIME),
                            System.Math.Floor(gameSave.fossils), gameSave.statsData.ReadValueInt(GameStatType.NUM_TIMES_PRESTIGED),
                            accountData.saveFileVersion);

                        bool cloudIsNewer = CloudIsNewer(localGameSaveData, cloudGameSaveData);

                        if(cloudIsNewer) {
                            // No event is raised on this path, so listeners waiting for
                            // OnDataSavedToCloud get no reply for this auto save.
                            if(autoSave) {
                                // don't overwrite newer data during auto save
                            }
                            else {
                                // Cancel reports an unsaved result; confirm uploads the local
                                // save.
                                DialogDataLoadSaveCloudConfirmation dialogData = new DialogDataLoadSaveCloudConfirmation(false,
                                    localGameSaveData, cloudGameSaveData, cloudIsNewer,
                                    () => {
                                        if(OnDataSavedToCloud != null) {
                                            OnDataSavedToCloud(false, null);
                                        }
                                    },
                                    () => {
                                        OverwriteCloudGameState();
                                    },
                                    UiTransitionType.Grow
                                );

                                Singleton<ModalDialogManager>.Instance.ShowDialog<DialogLoadSaveCloudConfirmation>(
                                    "Confirm overwrite cloud save with local save data",
                                    dialogData);
                            }
                        }
                        else {
                            OverwriteCloudGameState();
                        }
                    }
                    else {
                        // Cloud data that cannot be decoded is replaced by the local save.
                        OverwriteCloudGameState();
                    }
                }
            },
            error => {
                switch(error.Error) {
                    case PlayFabErrorCode.InvalidSessionTicket:
                        ReLoginAndSyncWithPlayFab();
                        goto default;

                    case PlayFabErrorCode.NotAuthenticated:
                        ReLoginAndSyncWithPlayFab();
                        goto default;
                    default: {
                        if(OnDataSavedToCloud != null) {
                            OnDataSavedToCloud(false, null);
                        }

                        break;
                    }
                }
            });
    }

    /// <summary>
    /// Login is checked again because a confirmation dialog can be answered after a logout. The
    /// summary is built from local state before the upload, so listeners learn what was sent. The
    /// request names no player, so it writes to the logged-in player.
    /// </summary>
    private void OverwriteCloudGameState() {
        if(!loggedIn) {
            if(OnDataSavedToCloud != null) {
                OnDataSavedToCloud(false, null);
            }

            return;
        }

        var data = new Dictionary<string, string>();
        data.Add(CLOUD_SAVE_NAME, Singleton<PlayerDataManager>.Instance.GetCurrentGameSaveAsBase64Compressed());
        GameSaveMinimalInfo cloudGameSaveMinimalInfoTemp =
            new GameSaveMinimalInfo(Singleton<PlayerDataManager>.Instance.ReadStatInt(GameStatType.PLAY_TIME),
                System.Math.Floor(Singleton<PlayerDataManager>.Instance.curFossils),
                            Singleton<PlayerDataManager>.Instance.ReadStatInt(GameStatType.NUM_TIMES_PRESTIGED),
                            GameSaveManager.GAME_SAVE_FILE_VERSION);

        UpdateUserDataRequest request = new UpdateUserDataRequest {
            Data = data,
        };

        PlayFabClientAPI.UpdateUserData(request, result => {
                if(OnDataSavedToCloud != null) {
                    OnDataSavedToCloud(true, cloudGameSaveMinimalInfoTemp);
                }
            },
            error => {
                switch(error.Error) {
                    case PlayFabErrorCode.InvalidSessionTicket:
                        ReLoginAndSyncWithPlayFab();
                        goto default;

                    case PlayFabErrorCode.NotAuthenticated:
                        ReLoginAndSyncWithPlayFab();
                        goto default;
                    default: {
                        if(OnDataSavedToCloud != null) {
                            OnDataSavedToCloud(false, null);
                        }
                        break;
                    }
                }
            });
    }

    /// <summary>
    /// The cloud counts as ahead if it leads on any one of version, prestige count or play time;
    /// fossils are ignored. Example: local v3, 2 prestiges, 5000 s against cloud v3, 1 prestige,
    /// 6000 s gives true, from play time alone. Equal summaries give false, so an identical save is
    /// uploaded.
    /// </summary>
    private bool CloudIsNewer(GameSaveMinimalInfo localGameSaveData, GameSaveMinimalInfo cloudGameSaveData) {
        if(localGameSaveData.gameSaveVersion < cloudGameSaveData.gameSaveVersion ||
            localGameSaveData.numTimesPrestiged < cloudGameSaveData.numTimesPrestiged ||
            localGameSaveData.playTimeS < cloudGameSaveData.playTimeS) {

            return true;
        }

        return false;
    }

    /// <summary>
    /// Used by LoadFromCloud when the cloud string cannot be decoded.
    /// </summary>
    private void ShowInvalidImportDataDialog() {
        DialogDataMessageOneButton dialogData =
            new DialogDataMessageOneButton(L.Get("CloudSaveImportDialogInvalidData"), UiTransitionType.Grow);

        Singleton<ModalDialogManager>.Instance.ShowDialog<DialogMessageOneButton>(
            "Import cloud save file - import data invalid or not found",
            dialogData);
    }

    #endregion

    #region Periodically sync game save to cloud
    /// <summary>
    /// Uses unscaled delta time, so the time scale does not stretch the save window or the
    /// auto-save interval.
    /// </summary>
    public void Update() {
        if(!loggedIn) {
            return;
        }

        mMaxCloudSavesElapsedS += Time.unscaledDeltaTime;
        // Clears the counter every 15 s of logged-in time, which allows at most four save attempts
        // per window.
        if(mMaxCloudSavesElapsedS >= RESET_CLOUD_SAVES_COUNT_SECONDS) {
            mMaxCloudSavesElapsedS = 0f;
            mNumCloudSavesThisPeriod = 0;
        }

        mTimeSinceLastCloudSaveS += Time.unscaledDeltaTime;
        if(mTimeSinceLastCloudSaveS >= SECONDS_BETWEEN_AUTO_CLOUD_SAVES) {
            // The timer resets even when a scene change skips the sync, so a skipped save waits a
            // full 120 s more.
            mTimeSinceLastCloudSaveS = 0f;

            if(Singleton<ClickGame>.exists && Singleton<ClickGame>.Instance.isChangingScenes) {
                // don't auto-save during scene changes
            }
            else {
                SyncGameStateWithCloud(true);
            }
        }
    }
    #endregion
}
