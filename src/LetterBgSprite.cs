using UnityEngine;

/// <summary>
/// Has no behaviour of its own; it can serve as a marker component on letter background objects.
/// </summary>
public class LetterBgSprite : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
