/*
 * Runs the shop screen for a single in-app purchase that doubles coins. Awake finds the UI
 * children by fixed paths, and it draws the double-coin panel from saved GameData. OnEnable wires
 * the buttons and the VoxelBusters billing events, and OnDisable removes the same handlers. Start
 * asks for the product list. Buying or restoring raises ScreenCover, and
 * DidReceiveTransactionInfoEvent lowers it again when the store answers. That event records the
 * purchase state in GameData and redraws the panel through SetDoubleCoin.
 */
using UnityEngine;
using System.Collections;
using VoxelBusters.NativePlugins;

public class ShopScript : MonoBehaviour {
	public static string IAP_ID = "com.callavel.m.wordz.iap.coin2x";

	private GameObject btnClose;
	private GameObject btnDoubleCoin;
	private GameObject btnRestorePurchase;
	private UILabel TxtCoin;

	private GameObject iconDoubleCoinLocked;
	private GameObject DoubleCoinActiveMessage;
	private bool IsDoubleCoin = false;
	private bool m_productRequestFinished;

	private GameObject BtnReset;
	private GameObject ScreenCover;

	// Use this for initialization
	void Awake () {
		// GameData must be initialised before Is2xPurchased is read below.
		GameData.Init();

		btnClose = transform.FindChild("btnClose").gameObject;
		btnDoubleCoin = transform.FindChild("DoubleContainer").FindChild("Container")
			.FindChild("BtnBuyDoubleCoin").gameObject;
		TxtCoin = transform.FindChild("Coin").FindChild("TxtCoin").GetComponent<UILabel>();
		iconDoubleCoinLocked = transform.FindChild("DoubleContainer").FindChild("Container").FindChild("iconDoubleCoinLocked").gameObject;
		DoubleCoinActiveMessage = transform.FindChild("DoubleContainer").FindChild("Container").FindChild("DoubleCoinActiveMessage").gameObject;
		btnRestorePurchase = transform.FindChild("DoubleContainer").FindChild("Container").FindChild("btnRestorePurchase").gameObject;
		// This hide is overridden by the SetDoubleCoin call below, which shows the restore button
		// whenever the booster is not owned.
		btnRestorePurchase.SetActive(false);

		SetDoubleCoin(GameData.Is2xPurchased);

		BtnReset = transform.FindChild("BtnReset").gameObject;
		BtnReset.SetActive(false);

		ScreenCover = transform.FindChild("ScreenCover").gameObject;
		ScreenCover.SetActive(false);
	}

	/// <summary>
	/// Unity runs Awake before OnEnable on the same object, so the button references found there
	/// are already set when the handlers are attached here.
	/// </summary>
	void OnEnable() {
		UIEventListener.Get(btnClose).onClick += OnClose;
		UIEventListener.Get(btnDoubleCoin).onClick += OnBuyDoubleCoin;
		UIEventListener.Get(BtnReset).onClick += OnReset;
		UIEventListener.Get(btnRestorePurchase).onClick += OnRestore;
        VoxelBusters.NativePlugins.Billing.DidFinishProductsRequestEvent 
                    += DidFinishProductsRequestEvent;
        VoxelBusters.NativePlugins.Billing.DidReceiveTransactionInfoEvent 
                    += DidReceiveTransactionInfoEvent;
    }

    void OnDisable() {
        UIEventListener.Get(btnClose).onClick -= OnClose;
		UIEventListener.Get(btnDoubleCoin).onClick -= OnBuyDoubleCoin;
		UIEventListener.Get(BtnReset).onClick -= OnReset;
		UIEventListener.Get(btnRestorePurchase).onClick -= OnRestore;
	
		VoxelBusters.NativePlugins.Billing.DidFinishProductsRequestEvent
			-= DidFinishProductsRequestEvent;
		VoxelBusters.NativePlugins.Billing.DidReceiveTransactionInfoEvent
					-= DidReceiveTransactionInfoEvent;
	}

	// Use this for initialization
	void Start () {
		SoundManager.i.PlayBgm(SoundManager.BGM_MENU);
        TxtCoin.transform.GetComponent<CoinTextScript>().Reset();
		WordzAnalytics.SendEvent(WordzAnalytics.LinkShop);

		RequestBillingProducts();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnClose(GameObject btn) {
		SoundManager.i.PlaySfx(SoundManager.CLICK);
		Application.LoadLevel("SceneBus");
	}

	void OnBuyDoubleCoin(GameObject btn) {
		
		// The buy button is also hidden once the booster is active, so this guard only stops
		// clicks that arrive while the flag is already true.
		if (IsDoubleCoin) {
			return;
		}

		SoundManager.i.PlaySfx(SoundManager.CLICK);

		BuyProduct();
	}

	/// <summary>
	/// Keeps every double-coin widget consistent with one flag. For example, passing true hides the
	/// lock icon, the buy button and the restore button, and shows the active message.
	/// </summary>
	void SetDoubleCoin(bool flag) {
		IsDoubleCoin = flag;
		iconDoubleCoinLocked.SetActive(!flag);
		DoubleCoinActiveMessage.SetActive(flag);
		btnDoubleCoin.SetActive(!flag);
		btnRestorePurchase.SetActive(!flag);
    }

	public void UpdateCoin() {
		TxtCoin.transform.GetComponent<CoinTextScript>().UpdateCoin();
	}

	/// <summary>
	/// Deletes every PlayerPrefs key and resets GameData. After one second, Invoke calls
	/// ReturnToMenu by its string name, so renaming that method breaks the reload.
	/// </summary>
	void OnReset(GameObject btn) {
		Debug.Log("OnReset!");
		PlayerPrefs.DeleteAll();
		GameData.ResetFirst();
		Invoke("ReturnToMenu", 1f);
	}

	void ReturnToMenu() {
		
		Application.LoadLevel("SceneBus");
	}

	void InitPurchase() {
		var isPurchased = GameData.IsIAPPurchased();
		if (isPurchased) {
			HandlePurchased();
			return;
		}

		HandleNotPurchased();
	}

	public void PurchaseProduct()
	{
		NPBinding.Billing.BuyProduct(IAP_ID);
	}

	public void RestorePurchase() {
		NPBinding.Billing.RestoreCompletedTransactions();
	}

	void BillingProductsRequestFinishedEvent(IList _regProductsList, string _error) {

		if (string.IsNullOrEmpty(_error)) {
			Debug.Log("Received Billing Products Request Event " + _regProductsList.Count);
			foreach(BillingProduct _regProduct in _regProductsList) {
				if (_regProduct.ProductIdentifier == IAP_ID) {
					
				}
			}
		}
		else {
			Debug.LogError("Error = " + _error);
		}
	}

	/// <summary>
	/// The first transaction whose id matches IAP_ID counts as a purchase and ends the loop. If
	/// nothing matches, including an empty list, the panel falls back to not purchased.
	/// </summary>
	void TransactionFinishedEvent(IList _finishedTransactions) {
		foreach(BillingTransaction _trans in _finishedTransactions) {
			if (_trans.ProductIdentifier == IAP_ID) {
				HandlePurchased();
				return;
			}
			Debug.Log(_trans);
		}
		HandleNotPurchased();
	}

	void HandlePurchased() {
		GameData.Coin2xPurchased();
			SetDoubleCoin(true);
	}

	void HandleNotPurchased() {
		SetDoubleCoin(false);
	}

	#region
	/// <summary>
	/// The flag is set only when a product array arrives, even if an error string was also passed.
	/// Products are otherwise only logged.
	/// </summary>
	void DidFinishProductsRequestEvent(BillingProduct[] _regProductsList, string _error)
	{
		AddNewResult(string.Format("Billing products request finished. Error = {0}.", _error));

		if (_regProductsList != null)
		{
			m_productRequestFinished = true;

			AddNewResult(string.Format("Totally {0} billing products information were received.", _regProductsList.Length));
			foreach(BillingProduct _regProduct in _regProductsList)
			{
				AddNewResult(_regProduct.ToString());
				if (_regProduct.ProductIdentifier == IAP_ID) {
					
				}
			}
		}
	}

	void DidReceiveTransactionInfoEvent(BillingTransaction[] _transactionList, string _error)
	{
		Debug.LogWarning("DidReceiveTransactionInfoEvent");
		AddNewResult(string.Format("Billing transaction finished. Error = {0}.", _error));
		// The cover is lowered before any checks, so it is released even when the list is null or
		// an error is reported.
		ScreenCover.SetActive(false);
		if (_transactionList != null)
		{
			AddNewResult(string.Format("Count of transaction information received = {0}.", _transactionList.Length));
			foreach(BillingTransaction _transaction in _transactionList)
			{
				AddNewResult("Product Identifier = " + _transaction.ProductIdentifier);
				AddNewResult("Transaction State = " + _transaction.TransactionState);
				AddNewResult("Verification State = " + _transaction.VerificationState);
				AddNewResult("Transaction Date[UTC] = " + _transaction.TransactionDateUTC);
				AddNewResult("Transaction Date[Local] = " + _transaction.TransactionDateLocal);
				AddNewResult("Transaction Identifier = " + _transaction.TransactionIdentifier);
				AddNewResult("Transaction Receipt = " + _transaction.TransactionReceipt);
				AddNewResult("Error = " + _transaction.Error);
				
				// Each matching transaction overwrites the state, so with several matching entries
				// the last one decides the panel. States other than the four below change nothing.
				if (_transaction.ProductIdentifier == IAP_ID)
				{
					if (_transaction.TransactionState == eBillingTransactionState.PURCHASED)
					{
						GameData.Coin2xPurchased();
						// The analytics event is sent only for a new purchase, not for a restore.
						WordzAnalytics.SendEvent(WordzAnalytics.DoubleCoinBooster);
						SetDoubleCoin(true);
					}
					else if (_transaction.TransactionState == eBillingTransactionState.REFUNDED)
					{
						GameData.Coin2xRefunded();
						SetDoubleCoin(false);
					}
					else if (_transaction.TransactionState == eBillingTransactionState.RESTORED) {
						GameData.Coin2xPurchased();
						SetDoubleCoin(true);
					}
					else if (_transaction.TransactionState == eBillingTransactionState.FAILED) {
						// The retry text is written on the buy button's Label child, and
						// RemoveFailMessage clears it two seconds later.
						btnDoubleCoin.transform.FindChild("Label").GetComponent<UILabel>().text = "Please try again later.";
						Invoke("RemoveFailMessage", 2f);
					}
				}
			}
		}
	}
	#endregion

	void RemoveFailMessage() {
		btnDoubleCoin.transform.FindChild("Label").GetComponent<UILabel>().text = string.Empty;
	}

	void AddNewResult(string message)
	{
		Debug.Log(message);
	}

	void OnRestore(GameObject btn) {
		ScreenCover.SetActive(true);
		// Hiding the button blocks repeat restores. It only comes back through
		// SetDoubleCoin(false), for example after a refund.
		btnRestorePurchase.SetActive(false);
		NPBinding.Billing.RestoreCompletedTransactions();
	}

    /// <summary>
    /// ScreenCover stays up until DidReceiveTransactionInfoEvent fires for this request.
    /// </summary>
    void BuyProduct() {
        ScreenCover.SetActive(true);
        Debug.LogWarning("BuyProduct : " + IAP_ID);

        NPBinding.Billing.BuyProduct(IAP_ID);
    }

	void RecheckPurchase() {
    }

	void RequestBillingProducts() {
		// The product list comes from the plugin's settings, and the reply arrives through
		// DidFinishProductsRequestEvent.
		BillingProduct[] _regProducts = NPSettings.Billing.Products;

		NPBinding.Billing.RequestForBillingProducts(_regProducts);
	}
}
