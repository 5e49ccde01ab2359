using UnityEngine;

public class BulkScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		float baseY = -150f;
		float bottom = Screen.height/2;
		// Screen.height/2 is an integer division, and nothing in the loop changes bottom, so this
		// loop never exits for any positive screen height.
		while (bottom > -Screen.height/2)
		{
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}



}
