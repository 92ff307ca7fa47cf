#define ENABLE_SESSION_LOG

using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

/// <summary>
/// Loads and stores the account data and game save as one stream: the account data first, then the
/// game save. Copies go to two PlayerPrefs keys and two files.
/// </summary>
public class GameSaveManager {

	private static bool VERBOSE_LOGGING = false;
	public static bool SAVES_DISABLED_DUE_TO_NO_DISK_SPACE = false;

	// The name of the primary file that save data will be serialized into when the game saves.
	private string mNormalFileNameAndPath;
	// The name of the backup file that save data will be serialized into when the game saves.
	private string mBackupFileNameAndPath;

	public const int GAME_SAVE_FILE_VERSION = PlayerDataManager.GAME_SAVE_VERSION;
	public const string PLAYER_PREFS_NORMAL_KEY_NAME = "taptapdig_save_normal";
	public const string PLAYER_PREFS_BACKUP_KEY_NAME = "taptapdig_save_backup";

	public DataAccount accountData;
	public GameSave gameSave;

	public GameSaveManager (string fileNameAndPath) {
		mNormalFileNameAndPath = fileNameAndPath;
		// The backup path only differs when the path contains ".ttd". Without it, both paths name
		// the same file.
		mBackupFileNameAndPath = fileNameAndPath.Replace(".ttd", "_bak.ttd");

		// Load save data from file or player prefs at startup...
		if (ReadDataFromPlayerPrefs(PLAYER_PREFS_NORMAL_KEY_NAME)) {
			return;
		}
		else if (ReadDataFromPlayerPrefs(PLAYER_PREFS_BACKUP_KEY_NAME)) {
			// Passing true writes only the normal key, so the backup key keeps the copy that was
			// just loaded.
			InternalSaveToPlayerPrefs(true);	// Save the backup to the standard save slot
			return;
		}
		else if (ReadFile(mNormalFileNameAndPath)) {
			Session.Log("PlayerPrefs normal and backup keys not found, restored save data from normal file");
			return;
		}
		else if (ReadFile(mBackupFileNameAndPath)) {
			Session.Log("PlayerPrefs normal and backup keys not found, restored save data from backup file");
			return;
		}
	}

	private bool ReadFile (string fileName) {
		if (VERBOSE_LOGGING) Debug.Log("File path: " + fileName);
		if (File.Exists(fileName)) {
			if (VERBOSE_LOGGING) Debug.Log("File::: Exists!");

			// FileMode.Open	// Opens the existing file. A System.IO.FileNotFoundExceptionException exception is raised if the file does not exist.
			// FileMode.OpenOrCreate	// Specifies that the operating system should open a file if it exists; otherwise, a new file should be created.
			// FileMode.Create	// Specifies that the operating system should create a new file. If the file already exists, it will be overwritten.
			// FileMode.CreateNew	// Specifies that the operating system should create a new file. If the file already exists, then an System.IO.IOException exception is thrown.
			FileStream fileStream = File.Open(fileName, FileMode.Open);

			if (VERBOSE_LOGGING) Debug.Log("File::: Opened fileStream");
			BinaryFormatter formatter = new BinaryFormatter();
			formatter.Binder = new SaveDataBinder();
			try {
				accountData = (DataAccount)formatter.Deserialize(fileStream);
			}
			catch (System.Exception) {
				fileStream.Close();
				return false;
			}
			// The game save follows the account data in the same stream, so the second read
			// continues where the first one stopped.
			fileStream.Seek(fileStream.Position, SeekOrigin.Begin);
			try {
				gameSave = (GameSave)formatter.Deserialize(fileStream);
			}
			catch (System.Exception) {
				// Clears the half-read account data so that the next source in the constructor
				// starts from nothing.
				accountData = null;
				fileStream.Close();
				return false;
			}
			fileStream.Close();
			return true;
		}
		return false;
	}

	private bool ReadDataFromPlayerPrefs (string playerPrefsKeyName) {
		if (VERBOSE_LOGGING) Debug.Log("Prefs::: " + playerPrefsKeyName);
		if (!PlayerPrefs.HasKey(playerPrefsKeyName)) {
			return false;
		}

		string dataAsString = PlayerPrefs.GetString(playerPrefsKeyName);
		if (ExtractSaveDataFromBase64String(dataAsString, ref accountData, ref gameSave, false)) {
			return true;
		}

		return false;
	}

	public static bool ExtractSaveDataFromBase64StringCompressed (string base64String, ref DataAccount tempAccountData, ref GameSave tempGameSave) {
		return ExtractSaveDataFromBase64String(base64String, ref tempAccountData, ref tempGameSave, true);
	}

	public static bool ExtractSaveDataFromBase64String (string base64String, ref DataAccount tempAccountData, ref GameSave tempGameSave, bool dataIsCompressed = false) {
		BinaryFormatter binaryFormatter = new BinaryFormatter();
		binaryFormatter.Binder = new SaveDataBinder();
		MemoryStream memoryStream = new MemoryStream();
		// both parts are read before either is handed back, so a save that fails half way changes nothing
		DataAccount loadedAccountData = null;

		try {
			// Decode from Base64 to a byte-array
			byte[] dataAsBytes = Convert.FromBase64String(base64String);

			// If compressed, need to inflate the data
			if (dataIsCompressed) {
				dataAsBytes = CLZF2.Decompress(dataAsBytes);
			}

			// Convert byte-array to memory stream
			memoryStream.Write(dataAsBytes, 0, dataAsBytes.Length);
			// Rewinds the stream so that reading starts at the first written byte.
			memoryStream.Position = 0;
		} catch (Exception) {
			memoryStream.Close();
			return false;
		}

		try {
			// Decoded data with no bytes is treated as a failed load rather than as a save.
			if (memoryStream.Length > 0) {
				loadedAccountData = (DataAccount)binaryFormatter.Deserialize(memoryStream);
			}
			else {
				Debug.LogWarning("Binary file empty.");
				memoryStream.Close();
				return false;
			}
		}
		catch (Exception) {
			memoryStream.Close();
			return false;
		}

		memoryStream.Seek(memoryStream.Position, SeekOrigin.Begin);
		try {
			if (memoryStream.Length > 0) {
				tempGameSave = binaryFormatter.Deserialize(memoryStream) as GameSave;
				tempAccountData = loadedAccountData;
			}
			else {
				Debug.LogWarning("Binary file empty.");
				memoryStream.Close();
				return false;
			}
			memoryStream.Close();
		}
		catch (Exception) {
			memoryStream.Close();
			return false;
		}

		return true;
	}

	public void CreateNewSaveData (int gameSaveVersion) {
		accountData = new DataAccount();
		accountData.Init(gameSaveVersion, true, true);

		System.Guid guidId = System.Guid.NewGuid();
		// Removing the hyphens leaves 32 hex digits, for example
		// "0f8fad5b-d9cb-469f-a165-70867728950e" becomes "0f8fad5bd9cb469fa16570867728950e".
		string newPlayerGuidString = guidId.ToString().Replace("-", string.Empty);
		gameSave = new GameSave();
		gameSave.InitWithDefaults(newPlayerGuidString);
	}

	public bool dataExists {
		get { return accountData != null && gameSave != null; }
	}

	/// <summary>
	/// PlayerPrefs are always written. The files are written only when saveInAllLocations is true.
	/// </summary>
	public void Save (bool saveInAllLocations=true) {
		// Always save to player prefs
		InternalSaveToPlayerPrefs(false);
		if (saveInAllLocations) {
			InternalSave(mNormalFileNameAndPath, false);
		}
	}

	private void InternalSave (string fileName, bool isBackupFile=false) {
		// The flag is static and only ever set, so after one failure every later save in the
		// process is skipped and shows the popup again.
		if (SAVES_DISABLED_DUE_TO_NO_DISK_SPACE) {
			ShowOutOfSpaceErrorPopup();
			return;
		}

		if (VERBOSE_LOGGING) Debug.Log("File::: Write: " + fileName);

		// The first one saved is the "normal", and the second one will be the "backup"
		// because it's immediately copied over to the place the normal was saved to.
		if (!isBackupFile) {
			if (VERBOSE_LOGGING) Debug.Log("File::: Write Backup");
			// If writing the backup fails, the normal file is left as it was. If writing the
			// normal file fails, the backup already holds the current data. Either way one
			// complete save remains on disk.
			if (!InternalWriteFile(mBackupFileNameAndPath)) {
				return;
			}
		}
		if (!InternalWriteFile(mNormalFileNameAndPath)) {
			return;
		}
	}

	private void InternalSaveToPlayerPrefs (bool isBackupFile=false) {
		if (SAVES_DISABLED_DUE_TO_NO_DISK_SPACE) {
			ShowOutOfSpaceErrorPopup();
			return;
		}

		if (VERBOSE_LOGGING) Debug.Log("File::: Write player prefs");

		// The first one saved is the "normal", and the second one will be the "backup"
		// because it's immediately copied over to the place the normal was saved to.
		string saveDataBase64 = GetBase64EncodedSaveData();
		// An empty result means serializing failed, and the popup has already been shown.
		if (saveDataBase64.Equals(string.Empty)) {
			return;
		}
		if (!isBackupFile) {
			if (VERBOSE_LOGGING) Debug.Log("File::: Write Backup player prefs");
			if (!InternalWriteFileToPlayerPrefs(PLAYER_PREFS_BACKUP_KEY_NAME, saveDataBase64)) {
				return;
			}
		}
		if (!InternalWriteFileToPlayerPrefs(PLAYER_PREFS_NORMAL_KEY_NAME, saveDataBase64)) {
			return;
		}
	}

	private bool InternalWriteFile (string fileName) {
		BinaryFormatter enc = new BinaryFormatter();
		FileStream file;

		try {
			file = File.Create(fileName);
		}
		catch (System.Exception e) {
			Debug.LogWarning("#### InternalWriteFile IO Exception | Error creating file ["+fileName+"] ==> "+e.ToString());
			// FAILURE!
			return false;
		}

		try {
			enc.Serialize(file, accountData);
		}
		catch (System.Exception e) {
			if (e is IOException) {
				Debug.LogWarning("Low disk space detected!");
			}
			// Any exception here, not only an IOException, disables saving for the rest of the
			// process.
			ShowOutOfSpaceErrorPopup();
			Debug.LogWarning("#### InternalWriteFile Could not serialize user data! Error: "+e.ToString());
			file.Close();
			// FAILURE!
			return false;
		}

		if (VERBOSE_LOGGING) Debug.Log("InternalWriteFile: save game_data ");

		try {
			enc.Serialize(file, gameSave);
		}
		catch (System.Exception e) {
			ShowOutOfSpaceErrorPopup();
			Debug.LogWarning("#### InternalWriteFile Could not serialize game data to binary format! Error: "+e.ToString());
			file.Close();
			// FAILURE!
			return false;
		}

		file.Close();
		// SUCCESS!
		return true;
	}

	private void ShowOutOfSpaceErrorPopup () {
		SAVES_DISABLED_DUE_TO_NO_DISK_SPACE = true;
		ErrorHandler.ShowErrorMessageBox(L.Get("ReleaseBuildErrorMessageLowMemory"), false);
	}

	private string GetBase64EncodedSaveData (bool compressData=false) {
		BinaryFormatter enc = new BinaryFormatter();
		MemoryStream memoryStream = new MemoryStream();

		try {
			enc.Serialize(memoryStream, accountData);
		} catch (Exception e) {
			if (e is IOException) {
				Debug.LogWarning("Low disk space detected!");
			}
			ShowOutOfSpaceErrorPopup();
			memoryStream.Close();
			return string.Empty;
		}

		try {
			enc.Serialize(memoryStream, gameSave);
		} catch (Exception e) {
			if (e is IOException) {
				Debug.LogWarning("Low disk space detected!");
			}
			ShowOutOfSpaceErrorPopup();
			memoryStream.Close();
			return string.Empty;
		}

		string saveDataAsBase64 = string.Empty;

		// Encode data to Base64
		try {
			if (compressData) {
				// Compressed output can only be read back through
				// ExtractSaveDataFromBase64StringCompressed.
				byte[] compressedData = CLZF2.Compress(memoryStream.ToArray());
				saveDataAsBase64 = System.Convert.ToBase64String(compressedData);
			}
			else {
				saveDataAsBase64 = System.Convert.ToBase64String(memoryStream.ToArray());
			}
			memoryStream.Close();
		} catch (FormatException) {
			// SOMETHING FAILED!
			memoryStream.Close();
			return string.Empty;
		}

		return saveDataAsBase64;
	}

	private bool InternalWriteFileToPlayerPrefs (string playerPrefsKeyName, string saveDataBase64) {
		PlayerPrefs.SetString(playerPrefsKeyName, saveDataBase64);
		// Without this, the values could be lost if the app is killed before Unity writes
		// PlayerPrefs on its own.
		PlayerPrefs.Save();	// Force write to disk
		return true;	// SUCCESS
	}

	public bool InjectSaveData (string base64SaveData, bool dataIsCompressed=false) {
		if (ExtractSaveDataFromBase64String(base64SaveData, ref accountData, ref gameSave, dataIsCompressed)) {
			return true;
		}
		return false;
	}

	public string GetCurrentGameSaveAsBase64 () {
		return GetBase64EncodedSaveData();
	}

	public string GetCurrentGameSaveAsBase64Compressed () {
		return GetBase64EncodedSaveData(true);
	}

	// Save data holds only the game's own serializable types and the plain .NET types they are made of: any other type
	// that the data names is refused before it is made, and the save reads as damaged
	private class SaveDataBinder : SerializationBinder {
		public override Type BindToType (string assemblyName, string typeName) {
			// A type whose assembly is not loaded gives null and is refused in the same way as a
			// disallowed type.
			Type type = Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !IsSaveDataType(type)) {
				throw new SerializationException("Save data holds a type that no save has: " + typeName);
			}
			return type;
		}

		private static bool IsSaveDataType (Type type) {
			if (type.IsArray) {
				return IsSaveDataType(type.GetElementType());
			}
			if (type.IsGenericType) {
				foreach (Type argument in type.GetGenericArguments()) {
					if (!IsSaveDataType(argument)) {
						return false;
					}
				}
				// Type arguments are checked before the generic definition. For example, List<int>
				// passes, but Dictionary<string,int> fails because Dictionary<,> is not on the
				// list.
				type = type.GetGenericTypeDefinition();
			}
			if (type.Assembly == typeof(GameSave).Assembly) {
				// Unity objects belong to the engine and cannot be rebuilt from a stream, so they
				// are refused even when they are marked serializable.
				return type.IsSerializable && !typeof(UnityEngine.Object).IsAssignableFrom(type);
			}
			return type.IsPrimitive || type == typeof(string) || type == typeof(DateTime) || type == typeof(List<>);
		}
	}
}
