/*
 * Animates a UILabel's coin count toward a target over several frames: UpdateCoin sets a per-frame
 * step, Update adds it until the target is reached, and Reset jumps straight to GameData.Coin.
 */
using UnityEngine;

public class CoinTextScript : MonoBehaviour
{
	const int STEPS = 7;
	int currentCoin;
	/// <summary>
	/// -1 means no animation is running, so Update does nothing.
	/// </summary>
	int newCoin = -1;
	int gap;
	UILabel label;
	int shownNumber = 0;

	void Awake ()
	{
		label = GetComponent<UILabel> ();
	}

	void Start ()
	{
	}

	void Update ()
	{
		if (newCoin == -1) {
			return;
		}

		int current = GetCurrentText ();
		if (gap < 0) {
			current += gap;
			if (current <= newCoin) {
				current = newCoin;
				SetText (current);

				currentCoin = current;
				newCoin = -1;
			} else {
				SetText (current);
			}
			
		} else if (gap > 0) {
			current += gap;
			if (current >= newCoin) {
				current = newCoin;
				SetText (current);
				
				currentCoin = current;
				newCoin = -1;
			} else {
				SetText (current);
			}
		}
	}

	public void Reset ()
	{
		currentCoin = GameData.Coin;

		SetText (currentCoin);
	}

	public void UpdateCoin ()
	{
		UpdateCoin (GameData.Coin);
	}

	public void UpdateCoin (int target)
	{
		newCoin = target;
		// Integer division truncates before CeilToInt, so going from 100 to 150 gives 50/7 = 7 per
		// frame, and the count is clamped to 150 on the eighth frame.
		gap = Mathf.CeilToInt ((newCoin - currentCoin) / STEPS);

		if (gap == 0) {
			if (newCoin < currentCoin) {
				gap = -1;
			} else {
				gap = 1; 
			}
		}
	}

	void SetText (int value)
	{
		shownNumber = value;

		label.text = value.ToString ("#,##0");
	}

	int GetCurrentText ()
	{
		return shownNumber;
	}

}
