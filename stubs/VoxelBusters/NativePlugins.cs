// Stand-in for the cross-platform native plugins (dialogs, sharing, store links, billing), written only for this
// project's calls; it is not the real library. Dialogs, sharing and store links print a line on stdout; a dialog
// waits until the host presses one of its buttons. The billing store is not rebuilt: it answers unpaid.
using System;
using UnityEngine;
using VoxelBusters.NativePlugins;

namespace VoxelBusters.NativePlugins {
	public class Leaderboard {
	}

	public enum eLeaderboardTimeScope {
	}

	public class Score {
	}

	public enum eShareOptions {
	}

	public enum eShareResult {
	}

	public delegate void AlertDialogCompletion(string _buttonPressed);

	public delegate void SharingCompletion(eShareResult _result);

	public class UI {
		static AlertDialogCompletion openDialog;

		/// <summary>The buttons of the dialog that waits for a press, or null.</summary>
		public static string[] OpenButtons { get; private set; }

		public void SetPopoverPointAtLastTouchPosition() {
		}

		public void ShowAlertDialogWithMultipleButtons(string _title, string _message, string[] _buttons, AlertDialogCompletion _onCompletion) {
			Console.WriteLine("dialog: " + _title + " — " + _message.Replace("\n", " ") + " [" + string.Join("] [", _buttons) + "]");
			OpenButtons = _buttons;
			openDialog = _onCompletion;
		}

		/// <summary>Presses the open dialog's button with this text; false when there is none.</summary>
		public static bool Press(string button) {
			if (OpenButtons == null || Array.IndexOf(OpenButtons, button) < 0) return false;
			AlertDialogCompletion done = openDialog;
			OpenButtons = null;
			openDialog = null;
			done(button);
			return true;
		}
	}

	public class ShareSheet {
		public string Text { get; set; }
		public string URL { get; set; }
		public eShareOptions[] ExcludedShareOptions { get; set; }

		public void AttachImage(Texture2D _texture) {
		}
	}

	public class Sharing {
		public void ShowView(ShareSheet _shareView, SharingCompletion _onCompletion) {
			Console.WriteLine("share: " + _shareView.Text.Replace("\n", " ").Trim() + " " + _shareView.URL);
			_onCompletion(default(eShareResult));
		}
	}

	public class Utility {
		public void OpenStoreLink(string _applicationID) {
			Console.WriteLine("store: " + _applicationID);
		}
	}

	public class BillingProduct {
		public string ProductIdentifier { get; set; }
	}

	public enum eBillingTransactionState { PURCHASED, FAILED, RESTORED, REFUNDED }

	public class BillingTransaction {
		public string ProductIdentifier { get; set; }
		public eBillingTransactionState TransactionState { get; set; }
		public object VerificationState { get; set; }
		public object TransactionDateUTC { get; set; }
		public object TransactionDateLocal { get; set; }
		public string TransactionIdentifier { get; set; }
		public string TransactionReceipt { get; set; }
		public string Error { get; set; }
	}

	public class Billing {
		public delegate void ProductsRequestCompletion(BillingProduct[] _products, string _error);
		public delegate void TransactionResponse(BillingTransaction[] _transactions, string _error);

		public static event ProductsRequestCompletion DidFinishProductsRequestEvent;
		public static event TransactionResponse DidReceiveTransactionInfoEvent;

		/// <summary>Only a test sets this, to make the store answer a purchase as PURCHASED.</summary>
		internal static bool TestAnswersPurchased;

		public void RequestForBillingProducts(BillingProduct[] _billingProducts) {
			if (DidFinishProductsRequestEvent != null) DidFinishProductsRequestEvent(_billingProducts, null);
		}

		public void BuyProduct(string _productID) {
			BillingTransaction transaction = new BillingTransaction { ProductIdentifier = _productID };
			transaction.TransactionState = TestAnswersPurchased ? eBillingTransactionState.PURCHASED : eBillingTransactionState.FAILED;
			transaction.Error = TestAnswersPurchased ? null : "The store is not available.";
			if (DidReceiveTransactionInfoEvent != null) DidReceiveTransactionInfoEvent(new BillingTransaction[] { transaction }, transaction.Error);
		}

		public void RestoreCompletedTransactions() {
			if (DidReceiveTransactionInfoEvent != null) DidReceiveTransactionInfoEvent(new BillingTransaction[0], null);
		}
	}

	public class BillingSettings {
		public BillingProduct[] Products { get; private set; }

		public BillingSettings() {
			Products = new BillingProduct[0];
		}
	}
}

public class NPBinding {
	public static UI UI { get; } = new UI();
	public static Sharing Sharing { get; } = new Sharing();
	public static Utility Utility { get; } = new Utility();
	public static Billing Billing { get; } = new Billing();
}

public class NPSettings {
	public static BillingSettings Billing { get; } = new BillingSettings();
}
