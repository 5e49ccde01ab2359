using UnityEngine;

/// <summary>
/// The "new record" banner on the result screen: hidden until StartAnim shows it with its scale
/// tween.
/// </summary>
public class NewRecordScript : MonoBehaviour {
	public void StartAnim() {
		gameObject.SetActive(true);
		TweenScale tween = GetComponent<TweenScale>();
		tween.ResetToBeginning();
		tween.PlayForward();
	}
}
