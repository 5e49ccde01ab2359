using UnityEngine;

/// <summary>
/// Has no behaviour; it only exists as a component.
/// </summary>
public class LoadingGameScript : MonoBehaviour {

	// Use this for initialization
	void Awake() {
	}
	
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}
}
