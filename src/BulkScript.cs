using UnityEngine;

public class BulkScript : MonoBehaviour
{
	// Use this for initialization
	void Start ()
	{
		float baseY = -150f;
		float bottom = Screen.height/2;
		// Screen.height/2 is an integer division; each pass steps bottom down by baseY until it
		// passes the bottom edge.
		while (bottom > -Screen.height/2)
		{
			bottom += baseY;
		}
	}

	// Update is called once per frame
	void Update ()
	{
	
	}



}
