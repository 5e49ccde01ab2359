/*
 * Manages the shop row for one item. It reads the item's level and shows an unlock button with its
 * price while the level is -1, or the next upgrade price otherwise. It also colours eight level
 * indicators. Unlock and upgrade clicks go to GameData, play a coin sound on success, refresh the
 * shared coin label and then redraw the buttons.
 */
using UnityEngine;

public class ItemShop : MonoBehaviour 
{
	public string ITEM_KEY = string.Empty;
	
	string BuyMode = string.Empty;
	
	GameObject btn;
	GameObject btnUpgrade;
	GameObject btnUnlock;
	
	int level;
	
	Color ColorActive;
	Color ColorDeactive;
	
	void Awake()
	{
		btnUpgrade = gameObject.transform.FindChild("btnUpgrade").gameObject;
		btnUnlock = gameObject.transform.FindChild("btnUnlock").gameObject;
		
		ColorActive = HexToColor("FFE40B");
		ColorDeactive = HexToColor("8B8A84");
	}
	
	void OnEnable()
	{
		UIEventListener.Get(btnUpgrade).onClick += OnBuy;
		UIEventListener.Get(btnUnlock).onClick += OnUnlock;
	}
	
	void OnDisable()
	{
		UIEventListener.Get(btnUpgrade).onClick -= OnBuy;
		UIEventListener.Get(btnUnlock).onClick -= OnUnlock;
	}
	
	void Start () 
	{
		level = GameData.GetCurrentLevel(ITEM_KEY);
		UpdateBtn();
		
		gameObject.transform.FindChild("Label").GetComponent<UILabel>().text = GameData.GetDescription(ITEM_KEY);
	}
	
	void Update () 
	{
	}
	
	void OnUnlock(GameObject btn)
	{
		bool flag = GameData.UnlockItem(ITEM_KEY);
		if(flag)
		{
			SoundManager.i.PlaySfx(SoundManager.COIN_COLLECT);
		}
		
		// The coin label is refreshed whether or not the purchase succeeded.
		GameObject.Find("TxtCoins").transform.GetComponent<UILabel>().text = "x" + GameData.Coin;
		UpdateBtn();
	}
	
	void OnBuy(GameObject btn)
	{
		bool flag = GameData.UpgradeItem(ITEM_KEY);
		if(flag)
		{
			SoundManager.i.PlaySfx(SoundManager.COIN_COLLECT);
		}
		
		GameObject.Find("TxtCoins").transform.GetComponent<UILabel>().text = "x" + GameData.Coin;
		UpdateBtn();
	}
	
	void UpdateBtn()
	{
		level = GameData.GetCurrentLevel(ITEM_KEY);
			
		if(level == -1  ) {
			BuyMode = "UNLOCK";
			
			btnUnlock.transform.FindChild("txtUnlockPrice").GetComponent<UILabel>().text = "x" + GameData.GetUnlockPrice(ITEM_KEY);
			
			btnUnlock.SetActive(true);
		} else {
			BuyMode = "UPGRADE";
			
			btnUnlock.SetActive(false);
			
			// Asks for the price of the next level. A price of -1 leaves the upgrade labels as
			// they were.
			int price = GameData.GetUpgradePrice(ITEM_KEY, level+1);
			if(price == -1) {
				
			} else {
				btnUpgrade.transform.FindChild("txtBuyMode").GetComponent<UILabel>().text = "Upgrade";
				btnUpgrade.transform.FindChild("txtPrice").GetComponent<UILabel>().text = "x" + price;
			}
		}
		
		// Indicator i lights when the level is at least i. Level 3 lights indi1 to indi3, and a
		// locked item at -1 lights none.
		for(int i = 1; i <= 8; i ++) {
			if(level >= i) {
				gameObject.transform.FindChild("indi" + i).GetComponent<UISprite>().color = ColorActive;
			} else {
				gameObject.transform.FindChild("indi" + i).GetComponent<UISprite>().color = ColorDeactive;
			}
		}
	}
	
	Color HexToColor(string hex) {
		// Each pair of hex digits in turn becomes the red, green and blue byte, and alpha is
		// always fully opaque. The string needs at least six characters.
		byte hexr = byte.Parse(hex.Substring(0,2), System.Globalization.NumberStyles.HexNumber);
		byte hexg = byte.Parse(hex.Substring(2,2), System.Globalization.NumberStyles.HexNumber);
		byte hexb = byte.Parse(hex.Substring(4,2), System.Globalization.NumberStyles.HexNumber);
		return new Color32(hexr,hexg,hexb,255);
	}
}
