// Stand-in for the PlayFab SDK (PlayFab, PlayFab.ClientModels; the cloud service is not available here): sign-in with
// a custom id succeeds as a local account, and each account's user data is kept in a file under
// Application.persistentDataPath, so a cloud save can be read back. Callbacks are answered at once.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using PlayFab.ClientModels;

namespace PlayFab {
	public enum PlayFabErrorCode { Unknown, AccountNotFound, InvalidSessionTicket, NotAuthenticated }

	/// <summary>
	/// Carries only the code here; the SDK's error also holds a message, the HTTP status and error
	/// details.
	/// </summary>
	public class PlayFabError {
		public PlayFabErrorCode Error;
	}

	public static class PlayFabSettings {
		public static string TitleId = "TapTapDig";
	}

	public static class PlayFabClientAPI {
		const string FILE_NAME = "playfab_cloud.json";

		public class Account {
			public string PlayFabId { get; set; }
			public string DisplayName { get; set; }
			public Dictionary<string, string> Data { get; set; } = new Dictionary<string, string>();
		}

		static string sLoggedInPlayFabId;

		static string FilePath { get { return Path.Combine(UnityEngine.Application.persistentDataPath, FILE_NAME); } }

		// Accounts by custom id.
		static Dictionary<string, Account> Load() {
			if (!File.Exists(FilePath)) return new Dictionary<string, Account>();
			return JsonSerializer.Deserialize<Dictionary<string, Account>>(File.ReadAllText(FilePath));
		}

		static void Save(Dictionary<string, Account> accounts) {
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(accounts));
		}

		static bool FindAccount(Dictionary<string, Account> accounts, string playFabId, out Account account) {
			foreach (Account a in accounts.Values) {
				if (a.PlayFabId == playFabId) { account = a; return true; }
			}
			account = null;
			return false;
		}

		static void Fail(Action<PlayFabError> errorCallback, PlayFabErrorCode code, string message) {
			UnityEngine.Debug.Log("PlayFab: " + code + ": " + message);
			if (errorCallback != null) errorCallback(new PlayFabError { Error = code });
		}

		/// <summary>
		/// request.TitleId is never checked here, whereas the service rejects a login for a title
		/// id it does not know.
		/// </summary>
		public static void LoginWithCustomID(LoginWithCustomIDRequest request, Action<LoginResult> resultCallback, Action<PlayFabError> errorCallback) {
			Dictionary<string, Account> accounts = Load();
			Account account;
			if (!accounts.TryGetValue(request.CustomId, out account)) {
				if (!request.CreateAccount) {
					Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "No account for custom id " + request.CustomId);
					return;
				}
				account = new Account { PlayFabId = Guid.NewGuid().ToString("N").Substring(0, 16).ToUpperInvariant() };
				accounts[request.CustomId] = account;
				Save(accounts);
			}
			sLoggedInPlayFabId = account.PlayFabId;
			UnityEngine.Debug.Log("PlayFab: signed in as " + account.PlayFabId);
			LoginResult result = new LoginResult { PlayFabId = account.PlayFabId };
			if (request.InfoRequestParameters != null && request.InfoRequestParameters.GetUserAccountInfo) {
				result.InfoResultPayload = new GetPlayerCombinedInfoResultPayload {
					AccountInfo = new UserAccountInfo { TitleInfo = new UserTitleInfo { DisplayName = account.DisplayName } }
				};
			}
			if (resultCallback != null) resultCallback(result);
		}

		/// <summary>
		/// Any name is stored here; the service rejects names outside its length limits or already
		/// used by another player of the title.
		/// </summary>
		public static void UpdateUserTitleDisplayName(UpdateUserTitleDisplayNameRequest request, Action<UpdateUserTitleDisplayNameResult> resultCallback, Action<PlayFabError> errorCallback) {
			Dictionary<string, Account> accounts = Load();
			Account account;
			if (!FindAccount(accounts, sLoggedInPlayFabId, out account)) {
				Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Not signed in");
				return;
			}
			account.DisplayName = request.DisplayName;
			Save(accounts);
			if (resultCallback != null) resultCallback(new UpdateUserTitleDisplayNameResult());
		}

		public static void GetUserData(GetUserDataRequest request, Action<GetUserDataResult> resultCallback, Action<PlayFabError> errorCallback) {
			Account account;
			if (sLoggedInPlayFabId == null) {
				Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Not signed in");
				return;
			}
			if (!FindAccount(Load(), request.PlayFabId ?? sLoggedInPlayFabId, out account)) {
				Fail(errorCallback, PlayFabErrorCode.AccountNotFound, "No account " + request.PlayFabId);
				return;
			}
			GetUserDataResult result = new GetUserDataResult { Data = new Dictionary<string, UserDataRecord>() };
			foreach (KeyValuePair<string, string> kv in account.Data) {
				if (request.Keys == null || request.Keys.Contains(kv.Key)) {
					result.Data[kv.Key] = new UserDataRecord { Value = kv.Value };
				}
			}
			if (resultCallback != null) resultCallback(result);
		}

		public static void UpdateUserData(UpdateUserDataRequest request, Action<UpdateUserDataResult> resultCallback, Action<PlayFabError> errorCallback) {
			Dictionary<string, Account> accounts = Load();
			Account account;
			if (!FindAccount(accounts, sLoggedInPlayFabId, out account)) {
				Fail(errorCallback, PlayFabErrorCode.NotAuthenticated, "Not signed in");
				return;
			}
			foreach (KeyValuePair<string, string> kv in request.Data) {
				if (kv.Value == null) account.Data.Remove(kv.Key);
				else account.Data[kv.Key] = kv.Value;
			}
			Save(accounts);
			UnityEngine.Debug.Log("PlayFab: user data saved (" + string.Join(", ", request.Data.Keys) + ")");
			if (resultCallback != null) resultCallback(new UpdateUserDataResult());
		}
	}
}

namespace PlayFab.ClientModels {
	public class GetPlayerCombinedInfoRequestParams {
		public bool GetUserAccountInfo;
	}

	public class LoginWithCustomIDRequest {
		public string TitleId;
		public string CustomId;
		public bool CreateAccount;
		public GetPlayerCombinedInfoRequestParams InfoRequestParameters;
	}

	public class UserTitleInfo {
		public string DisplayName;
	}

	public class UserAccountInfo {
		public UserTitleInfo TitleInfo;
	}

	public class GetPlayerCombinedInfoResultPayload {
		public UserAccountInfo AccountInfo;
	}

	public class LoginResult {
		public string PlayFabId;
		public GetPlayerCombinedInfoResultPayload InfoResultPayload;
	}

	public class UpdateUserTitleDisplayNameRequest {
		public string DisplayName;
	}

	public class UpdateUserTitleDisplayNameResult { }

	public class GetUserDataRequest {
		public string PlayFabId;
		public List<string> Keys;
	}

	/// <summary>
	/// Holds only the value here; the SDK's record also carries the time of the last update and a
	/// permission.
	/// </summary>
	public class UserDataRecord {
		public string Value;
	}

	public class GetUserDataResult {
		public Dictionary<string, UserDataRecord> Data;
	}

	public class UpdateUserDataRequest {
		public Dictionary<string, string> Data;
	}

	public class UpdateUserDataResult { }
}
