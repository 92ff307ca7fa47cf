// Stand-in for Unity IAP's UnityEngine.Purchasing.Security (receipt validation) and the obfuscated store keys
// it generates (GooglePlayTangle, AppleTangle): receipts of the local store are checked for their store, app and
// product; anything else is rejected with IAPSecurityException.
using System;

namespace UnityEngine.Purchasing.Security {
	public class IAPSecurityException : Exception {
		public IAPSecurityException(string message) : base(message) { }
	}

	public interface IPurchaseReceipt {
		string productID { get; }
	}

	class LocalStoreReceipt : IPurchaseReceipt {
		public string productID { get; set; }
	}

	public class CrossPlatformValidator {
		const string STORE = "LocalStore";
		readonly string mAppId;

		public CrossPlatformValidator(byte[] googlePublicKey, byte[] appleRootCert, string appBundleId) {
			mAppId = appBundleId;
		}

		internal static string MakeReceipt(string appId, string productId, string transactionId) {
			return string.Join("|", STORE, appId, productId, transactionId);
		}

		public IPurchaseReceipt[] Validate(string unityIAPReceipt) {
			string[] parts = (unityIAPReceipt ?? string.Empty).Split('|');
			if (parts.Length != 4 || parts[0] != STORE) {
				throw new IAPSecurityException("Receipt not issued by " + STORE);
			}
			if (parts[1] != mAppId) {
				throw new IAPSecurityException("Receipt issued for another app: " + parts[1]);
			}
			return new IPurchaseReceipt[] { new LocalStoreReceipt { productID = parts[2] } };
		}
	}

	// The generated key classes: the local store signs nothing, so there is no key to hold.
	public static class GooglePlayTangle {
		public static byte[] Data() { return new byte[0]; }
	}

	public static class AppleTangle {
		public static byte[] Data() { return new byte[0]; }
	}
}
