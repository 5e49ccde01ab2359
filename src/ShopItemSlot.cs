/*
 * Drives one shop slot for a single item type. Start reads the owned level from GameData and lays
 * out one level indicator per child of LevelContainer. The buy button's sprite, price label and
 * tint are kept in step with that level and the coin balance. A button click reaches OnBuy, which
 * asks GameData to unlock the item at level -1 or to upgrade it. On success it animates the newly
 * earned indicator, advances currentLevel and refreshes the button; a failed purchase only plays
 * the not-enough indicator.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopItemSlot : MonoBehaviour {
	
	public string ItemType;
	/// <summary>
	/// Set in RearrangeLevel to the number of children of LevelContainer, so it stays 0 until Start
	/// has run.
	/// </summary>
	private int LEVEL_MAX;

	private List<Transform> ListLevel;
	/// <summary>
	/// -1 means the item is still locked; otherwise this is the number of levels owned.
	/// </summary>
	private int currentLevel = -1;
	private GameObject itemIcon;
	private GameObject itemLocked;
	private GameObject BtnBuy;
	private GameObject IndiNotEnough;
	
	private UILabel TxtPrice;
	
	private int PriceNext;
	
	void Awake(){
		
		GameData.Init();
		
		itemIcon = transform.FindChild("itemIcon").gameObject;
		itemLocked = transform.FindChild("itemIcon").FindChild("itemLocked").gameObject;
		BtnBuy = transform.FindChild("BtnBuy").gameObject;
		// Removed again in OnDestroy so the button keeps no handler pointing at a destroyed slot.
		BtnBuy.transform.GetComponent<BtnEffectScript>().OnLaunchBtn += OnBuy;
		
		IndiNotEnough = transform.FindChild("IndiNotEnough").gameObject;
		IndiNotEnough.SetActive(false);
		
		TxtPrice = BtnBuy.transform.FindChild("TxtPrice").GetComponent<UILabel>();
		TxtPrice.text = string.Empty;
	
	
	}
	
	
	void OnDestroy(){
		BtnBuy.transform.GetComponent<BtnEffectScript>().OnLaunchBtn -= OnBuy;
	}

	void OnEnable(){
		
	}
	
	void OnDisable(){
	}
	
	
	void OnBuy(GameObject btn){
		if(currentLevel == LEVEL_MAX){
			// max reached, do nothing
			return;
		}
		
		if(currentLevel == -1){
			// unlock item
			bool isPossibleToUnlock = GameData.UnlockItem(ItemType);
			if(!isPossibleToUnlock){
				// not enough, show not enough indi;
				ShowNotEnough();
				return;
			}
			WordzAnalytics.ItemUnlock(ItemType);
		}else{
			// upgrade item
			bool isPossibleToUpgrade = GameData.UpgradeItem(ItemType);
			if(!isPossibleToUpgrade){
				// not enough, show not enough indi;
				ShowNotEnough();
				return;
			}
		}
		// success
		UpdateIndi(currentLevel);
		currentLevel++;
		UpdateButton();
		WordzAnalytics.ItemUpgrade(ItemType, currentLevel);
		
		// Refreshes the shop's coin display, looked up by object name on each purchase.
		GameObject.Find("ShopContainer").GetComponent<ShopScript>().UpdateCoin();
		
		if(currentLevel >= LEVEL_MAX){
			GameCenterHandler.i.MaxItem(ItemType);
		}
	}
	
	
	
	
	// Use this for initialization
	void Start () {
		currentLevel = GameData.GetCurrentLevel(ItemType);
		transform.FindChild("ItemDescription").GetComponent<UILabel>().text =  GameData.GetShopDesc(ItemType);
		RearrangeLevel();
	}
	
	// Update is called once per frame
	void Update () {
		
		
		
	}
	
	
	void UpdateIndi(int index){
		
		if(index == -1){
			itemLocked.GetComponent<ShopItemLockScript>().Break();
			return;
		}
		
		Transform next = ListLevel[index];
		
		next.GetComponent<ItemLevelIndiScript>().ShowAnim();
	}
	
	
	void RearrangeLevel(){
		
		UpdateIcon();
		ListLevel = new List<Transform>();
		
	
		Transform container = transform.FindChild("LevelContainer");
		Transform levelIcon;
		Vector3 currentPosition = Vector3.zero;
		Vector3 currentScale = new Vector3(1,1,1);
		LEVEL_MAX = container.childCount;
		
		Debug.Log("LEVEL_MAX : " + LEVEL_MAX);
		
		float w = container.GetComponent<UIWidget>().width;
		// Spreads the icons evenly across the container width: with width 300 and 4 children the
		// spacing is 100, giving x positions 0, 100, 200 and 300.
		float spacing = w/(container.childCount -1);
		
		// rearrange items' scale and position
		for(int i=0; i<container.childCount; ++i){	
			
			levelIcon = container.GetChild(i);
			
			levelIcon.GetComponent<ItemLevelIndiScript>().levelIndex = i + 1;
		
			// Indicators below currentLevel are reset as owned; with currentLevel 2, children 0
			// and 1 show as filled.
			if(i <currentLevel){
					
					levelIcon.GetComponent<ItemLevelIndiScript>().Reset(true);
			}else{
					
					levelIcon.GetComponent<ItemLevelIndiScript>().Reset(false);
					
		
			}
			
			levelIcon.localScale = currentScale;
			levelIcon.localPosition = new Vector3((spacing * i),0,0);
			ListLevel.Add(levelIcon);
			
		}
		
		
		UpdateButton();
		
		if(currentLevel == -1){
			itemLocked.SetActive(true);
		}else{
			itemLocked.SetActive(false);
		}
	}
	
	
	void UpdateIcon(){
		// Each item can match either a GameConfig or a GameData key; an unmatched type leaves the
		// sprite unchanged.
		if(ItemType == GameConfig.ITEM_SWIPE || ItemType == GameData.KEY_BROOM){
			itemIcon.transform.GetComponent<UISprite>().spriteName = "shopicon_broom@2x";
		}
		else if(ItemType == GameConfig.ITEM_BOMB || ItemType == GameData.KEY_BOMB){
			itemIcon.transform.GetComponent<UISprite>().spriteName = "shopicon_bomb@2x";
		}
		else if(ItemType == GameConfig.ITEM_MAGNET || ItemType == GameData.KEY_MAGNET){
			itemIcon.transform.GetComponent<UISprite>().spriteName = "shopicon_magnet@2x";
		}
		else if(ItemType == GameConfig.ITEM_TIME || ItemType == GameData.KEY_CLOCK){
			itemIcon.transform.GetComponent<UISprite>().spriteName = "shopicon_clock@2x";
		}
	}
	
	void UpdateButton(){
		if(currentLevel == -1){
			// unlock button
			BtnBuy.transform.GetComponent<UISprite>().spriteName = "btnshop_unlock@2x";
		}else if(currentLevel == LEVEL_MAX){
			BtnBuy.transform.GetComponent<UISprite>().spriteName = "btnshop_max@2x";
		}else{
			BtnBuy.transform.GetComponent<UISprite>().spriteName = "btnshop_levelup@2x";
		}
		
		if(currentLevel == -1){
			transform.FindChild("LevelContainer").GetComponent<UIWidget>().alpha = 0.5f;
		}else{
			transform.FindChild("LevelContainer").GetComponent<UIWidget>().alpha = 1;
		}
		
		UpdatePrice();
		
		// When the coins don't cover the relevant price, the button is flagged pressed and given
		// its down colour. A locked item is checked against the unlock price.
		if(GameData.Coin < (currentLevel == -1 || currentLevel == LEVEL_MAX ? GameData.GetUnlockPrice(ItemType) : GameData.GetUpgradePrice(ItemType, currentLevel + 1))){
			BtnBuy.transform.GetComponent<BtnEffectScript>().isPressed = true;
			BtnBuy.transform.GetComponent<UISprite>().color = BtnBuy.transform.GetComponent<BtnEffectScript>().ColorDown;
		}else{
			BtnBuy.transform.GetComponent<BtnEffectScript>().isPressed = false;
			BtnBuy.transform.GetComponent<UISprite>().color = BtnBuy.transform.GetComponent<BtnEffectScript>().ColorUp;
		}
		
	}
	
	void UpdatePrice(){
		if(currentLevel == -1){
			TxtPrice.text = GameData.GetUnlockPrice(ItemType).ToString();
		}
		else if(currentLevel == LEVEL_MAX){
			TxtPrice.text = string.Empty;
		}else{
			// Shows the price of the next level, e.g. with level 2 owned it shows the level 3
			// upgrade price.
			TxtPrice.text = GameData.GetUpgradePrice(ItemType, currentLevel + 1).ToString();
		}
	}
			
	void ShowNotEnough(){
		IndiNotEnough.SetActive(true);
		// The tweens are rewound before playing so a repeated failure replays the whole fade and
		// slide.
		IndiNotEnough.transform.GetComponent<TweenAlpha>().ResetToBeginning();
		IndiNotEnough.transform.GetComponent<TweenAlpha>().PlayForward();
		IndiNotEnough.transform.GetComponent<TweenPosition>().ResetToBeginning();
		IndiNotEnough.transform.GetComponent<TweenPosition>().PlayForward();
	}
		
	void OnBuyItem(GameObject btn){
		
	}
}
