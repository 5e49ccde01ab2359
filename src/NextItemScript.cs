using UnityEngine;

/// <summary>
/// The "next item" badge in the game: shows the icon of the bonus item that the next grid will
/// hold, and hides itself while there is none.
/// </summary>
public class NextItemScript : MonoBehaviour {
	/// <summary>
	/// Called every frame with "" or an item letter, also while this object is inactive.
	/// </summary>
	public void SetItem(string item) {
		if (item == string.Empty) {
			if (gameObject.activeSelf) {
				gameObject.SetActive(false);
			}
			return;
		}
		gameObject.SetActive(true);
		UISprite sprite = GetComponent<UISprite>();
		if (item == GameConfig.ITEM_LETTER_BOMB) {
			sprite.spriteName = "iconbomb";
		} else if (item == GameConfig.ITEM_LETTER_BROOM) {
			sprite.spriteName = "iconbroom";
		} else if (item == GameConfig.ITEM_LETTER_TIME) {
			sprite.spriteName = "iconclock";
		} else if (item == GameConfig.ITEM_LETTER_MAGNET) {
			sprite.spriteName = "iconmagnet";
		} else if (item == GameConfig.ITEM_LETTER_COIN) {
			sprite.spriteName = "iconcoin";
		}
	}
}
