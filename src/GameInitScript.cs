using UnityEngine;

public class GameInitScript : MonoBehaviour
{
	void Start ()
	{
		
		// LaunchGame has an empty body, so Start does nothing.
		LaunchGame();
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	private void LaunchGame ()
	{
	}
}
