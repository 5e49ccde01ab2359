/*
 * Drives one tappable pad in the game grid. The pad shows either an item icon or a letter, and its
 * collider is switched on or off with its active state. A correct pick plays a hit effect, a wrong
 * one shakes the pad, and a hint letter can fade in after a delay. Awake caches children found by
 * fixed names, so the prefab must contain EffectContainer/Effect, txtLetter, txtLetterShadow,
 * LetterSprite and itemIcon. SetLetter should run after row is set, because row picks the icon
 * sprite size, and it ends by reactivating the pad.
 */
using UnityEngine;

public class PadScript : MonoBehaviour 
{
	public GameMain main;
	public int row;
	public string letter;
	public bool PadActive = true;

	/// <summary>
	/// Static, so it applies to every pad; when true, letters are drawn with the itemIcon sprite
	/// instead of the txtLetter label.
	/// </summary>
	private static bool UsingLetterSprite = true;
	private	Color ColorActive		= new Color(0.10546875f, 0.6953125f, 0.92578125f);
	private Color ColorDeactive		= GameData.HexToColor("E8DD92");
	private Color ColorDefault		= GameData.HexToColor("FFFFFF");
	private Color ColorHint			= GameData.HexToColor("DA3030");

	/// <summary>
	/// Alpha given to the item icon when SetPadActive(false) is called.
	/// </summary>
	private float dimmed = 0.25f;

	private BoxCollider collider;
	private GameObject itemIcon;
	private UISprite itemIconSprite;

	
	private UILabel txtLetterLabel;
	private UILabel txtLetterShadow;
	private UISprite LetterSprite;

	private GameObject Effect;

	private Vector3 wrongOrigin = Vector3.zero;
	private Vector3 wrongRot0 = new Vector3(0, 0, 5);
	private Vector3 wrongRot1 = new Vector3(0, 0, -5);

	private LTDescr rotTween;


	private void Awake()
	{
		collider = gameObject.transform.GetComponent<BoxCollider>();
		Effect = transform.FindChild("EffectContainer").FindChild("Effect").gameObject;
		// Hides the effect again once its animation reports it has played; OnDestroy removes the
		// same handler.
		Effect.transform.GetComponent<UICustomSpriteAnimation>().onPlayed += RemoveAnim;
		
		Effect.SetActive(false);
		
		txtLetterLabel = transform.FindChild("txtLetter").GetComponent<UILabel>();
		txtLetterShadow = transform.FindChild("txtLetterShadow").GetComponent<UILabel>();
		
		LetterSprite = transform.FindChild("LetterSprite").GetComponent<UISprite>();
		
		itemIcon = transform.FindChild("itemIcon").gameObject;
		itemIconSprite = itemIcon.transform.GetComponent<UISprite>();
		
		LetterSprite.alpha =0;
		LetterSprite.gameObject.SetActive(false);
	
	}
	
	private void OnDestroy()
	{
		Effect.transform.GetComponent<UICustomSpriteAnimation>().onPlayed -= RemoveAnim;
	}
	
	void Start () 
	{
	
	}
	
	void Update () 
	{
	
	}

	public void SetLetter(string ltr)
	{
		letter = ltr;

		// Clears both labels and restores the icon alpha first, so a pad dimmed by
		// SetPadActive(false) shows at full alpha again.
		txtLetterLabel.text = string.Empty;
		txtLetterShadow.text = string.Empty;
		itemIconSprite.alpha = 1;

		if ( letter == GameConfig.ITEM_LETTER_BROOM )
		{
			LetterSprite.alpha = 0;
			itemIcon.SetActive(true);
			
			itemIconSprite.color = ColorDefault;
			// The sprite name repeats row twice, e.g. row 4 gives iconbroom4x4, so the atlas needs
			// one sprite per row size in use.
			itemIconSprite.spriteName = "iconbroom" + row + "x" + row;
			
		}else if ( letter == GameConfig.ITEM_LETTER_BOMB )
		{
			LetterSprite.alpha = 0;
			itemIcon.SetActive(true);
			
			itemIconSprite.color = ColorDefault;
			itemIconSprite.spriteName = "iconbomb" + row + "x" + row;
		}else if ( letter == GameConfig.ITEM_LETTER_MAGNET )
		{
			LetterSprite.alpha = 0;
			itemIcon.SetActive(true);
			
			itemIconSprite.color = ColorDefault;
			itemIconSprite.spriteName = "iconmagnet" + row + "x" + row;
			
		}else if ( letter == GameConfig.ITEM_LETTER_TIME )
		{
			LetterSprite.alpha = 0;
			itemIcon.SetActive(true);
			
			itemIconSprite.color = ColorDefault;
			itemIconSprite.spriteName = "iconclock" + row + "x" + row;
			
		}else if ( letter == GameConfig.ITEM_LETTER_COIN )
		{
			LetterSprite.alpha = 0;
			itemIcon.SetActive(true);
			string spriteName = "iconcoin" + row + "x" + row;
			
			// With a multiplier above 1 a suffix is appended, e.g. row 3 with multiplier 2 gives
			// iconcoin3x3_2.
			if ( GameData.GetCoinMultiplier() > 1 )
			{
				spriteName = spriteName + "_" + GameData.GetCoinMultiplier();
			}
			
			itemIconSprite.color = ColorDefault;
			itemIconSprite.spriteName = spriteName;
			
		}else
		{
			// Letters use itemIcon too; with UsingLetterSprite the sprite is "letter" plus the
			// upper-cased letter, e.g. a gives letterA.
			itemIcon.SetActive(true);
			if ( UsingLetterSprite )
			{
				itemIconSprite.spriteName = "letter" + letter.ToUpper();
			}else
			{
				txtLetterLabel.text = letter;
			}
			
			itemIconSprite.color = ColorActive;
			// The shadow label holds the letter but is kept fully transparent.
			txtLetterShadow.text = letter;
			txtLetterShadow.alpha = 0;
			LetterSprite.alpha = 0;
			// Prepares the hint sprite in red with the same letter, inactive until StartHint runs.
			LetterSprite.color = ColorHint;
			LetterSprite.spriteName = "letter" + letter.ToUpper();
			LetterSprite.gameObject.SetActive(false);
		}

		SetPadActive(true);


	}

	public void SetPadActive(bool flag)
	{
		PadActive = flag;
		// With the collider off, the pad receives no touches while inactive.
		collider.enabled = PadActive;
		if ( flag )
		{
			txtLetterLabel.color = ColorActive;
		}else
		{
			txtLetterLabel.color = ColorDeactive;
			// Only the inactive branch changes icon alpha, so SetPadActive(true) on its own leaves
			// a dimmed icon dim; SetLetter resets it to 1.
			itemIconSprite.alpha = dimmed;
		}

	}
	
	public void ShowHint(float delay)
	{
		// Invoke finds StartHint by name, so renaming that method stops the hint without a compile
		// error.
		Invoke("StartHint", delay);
	}
	
	private void StartHint()
	{
		LetterSprite.gameObject.SetActive(true);
		LetterSprite.alpha = 1;
		// Each tween is reset before it plays, so a repeated hint restarts from the beginning.
		LetterSprite.transform.GetComponent<TweenScale>().ResetToBeginning();
		LetterSprite.transform.GetComponent<TweenScale>().PlayForward();
		LetterSprite.transform.GetComponent<TweenAlpha>().ResetToBeginning();
		LetterSprite.transform.GetComponent<TweenAlpha>().PlayForward();
	}

	private void HintShown()
	{
		LetterSprite.alpha = 1;
	}


	public void Correct()
	{
		Effect.SetActive(true);
		Effect.transform.GetComponent<UICustomSpriteAnimation>().Play();
	}
	
	public void Wrong()
	{

		// rotTween stays non-null for the whole shake, so further Wrong calls are ignored until
		// OnWrongFinal clears it.
		if ( rotTween != null )
		{
			return;
		}

		// First step tilts to +5 degrees in 0.05 s; OnWrong1st then swings to -5 in 0.1 s and
		// OnWrong2nd returns to zero in 0.05 s, 0.2 s in all.
		rotTween = LeanTween.rotateLocal(gameObject, wrongRot0, .05f);
		rotTween.onComplete += OnWrong1st;

	}
	
	private void OnWrong1st()
	{

		// Each step removes its own handler before starting the next tween, so no handler fires
		// twice.
		rotTween.onComplete -= OnWrong1st;
		rotTween = LeanTween.rotateLocal(gameObject, wrongRot1, .1f);
		rotTween.onComplete += OnWrong2nd;
	}

	private void OnWrong2nd()
	{
		rotTween.onComplete -= OnWrong2nd;
		rotTween = LeanTween.rotateLocal(gameObject, wrongOrigin, .05f);
		rotTween.onComplete += OnWrongFinal;

	}
	
	private void OnWrongFinal()
	{
		rotTween.onComplete -= OnWrongFinal;
		// Clearing the reference lets the next Wrong call start a new shake.
		rotTween = null;
	}


	private void RemoveAnim()
	{
		Effect.SetActive(false);
	}


}
