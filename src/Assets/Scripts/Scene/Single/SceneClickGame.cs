/*
 * Sets up the click-game scene. Awake applies any pending save, reloads the planet sprite
 * collection only when the active planet differs from the one last loaded, and ensures the
 * ClickGame prefab exists. Start warns about a too-new save and logs startup time once per
 * process. Static fields outlive the scene, so loaded planet sprites carry over between visits.
 */
using UnityEngine;

public class SceneClickGame : SceneBase {
    private static bool s_FirstTimeLoadedClickGameScene = true;
    /// <summary>
    /// -1 means no planet collection is loaded yet, so the first Awake always loads one.
    /// </summary>
    private static int s_ActivePlanetDefId = -1;

    private void OnEnable() {
    }

    private void OnDisable() {
    }

    private void Awake() {
        if (Singleton<PlayerDataManager>.Instance.CheckAndLoadPendingBase64SaveData()) {
            // After a save is applied, resetting to -1 forces the reload below even when the
            // planet id matches.
            s_ActivePlanetDefId = -1;
            Singleton<SpriteCollectionManager>.Instance.UnloadSpriteCollection(SpriteCollectionType.Planet);
        }

        if (s_ActivePlanetDefId != Singleton<PlayerDataManager>.Instance.activePlanetDef.defId) {
            // The overlay name pads the id to two digits, so id 3 gives
            // "planet03_cave_wall_overlay", while the collection name is unpadded,
            // "Planet3SpriteCollection".
            string planetOverlayResourceName = string.Format("planet{0}_cave_wall_overlay", Singleton<PlayerDataManager>.Instance.activePlanetDef.defId.ToString("00"));
            Singleton<SpriteCollectionManager>.Instance.LoadSpriteCollection(SpriteCollectionType.Planet, string.Format("Planet{0}SpriteCollection", Singleton<PlayerDataManager>.Instance.activePlanetDef.defId), planetOverlayResourceName, "IsoBlockBottoms", "IsoTiles");
            s_ActivePlanetDefId = Singleton<PlayerDataManager>.Instance.activePlanetDef.defId;
        } else {
        }

        Singleton<ClickGame>.EnsurePrefab("ClickGame", null);
    }

    protected override void Start() {
        if (Singleton<PlayerDataManager>.Instance.saveDataIsNewerThanGameSaveVersion) {
            string msg = L.Get("GameSaveVersionError").Replace("[save_version]", Singleton<PlayerDataManager>.Instance.gameSaveVersion.ToString()).Replace("[game_save_version]", PlayerDataManager.GAME_SAVE_VERSION.ToString()).Replace("[game_version]", "v" + Constants.GAME_VERSION);
            ErrorHandler.ShowErrorMessageBox(msg, false);
        }

        base.Start();

        // The flag is static, so this runs only on the first scene load in a process.
        if (s_FirstTimeLoadedClickGameScene) {
            s_FirstTimeLoadedClickGameScene = false;
            Session.Log("Time.realtimeSinceStartup: {0:0.000} seconds", Time.realtimeSinceStartup);
        }
    }

    private void OnDestroy() {
        // Session check is to prevent unload from being called during application exit.
        if (Singleton<PlayerDataManager>.exists && s_ActivePlanetDefId != Singleton<PlayerDataManager>.Instance.activePlanetDef.defId && Singleton<SpriteCollectionManager>.exists) {
            // Runs only when the active planet changed after this scene loaded its collection.
            Singleton<SpriteCollectionManager>.Instance.UnloadSpriteCollection(SpriteCollectionType.Planet);
        }
    }
}
