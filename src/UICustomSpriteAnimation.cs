using UnityEngine;

/// <summary>
/// Frame animation on this object's UISprite: shows the sprites namePrefix + "/0000",
/// "/0001", ... at a fixed rate. A non-looping play stops on its last frame and calls onPlayed.
/// </summary>
public class UICustomSpriteAnimation : MonoBehaviour {
	public string namePrefix = string.Empty;
	public bool loop = false;
	public System.Action onPlayed;
	/// <summary>
	/// The art is missing, so every animation has this many blank frames.
	/// </summary>
	public int frameCount = 3;
	public int framesPerSecond = 20;

	UISprite sprite;
	string shownPrefix;
	int frame;
	float elapsed;
	bool playing;

	/// <summary>
	/// Starts from the first frame unless the same animation is still playing.
	/// </summary>
	public void Play() {
		if (!playing || namePrefix != shownPrefix) {
			ResetToBeginning();
		}
		playing = true;
	}

	public void ResetToBeginning() {
		frame = 0;
		elapsed = 0;
		Show();
	}

	void Update() {
		if (!playing) {
			return;
		}
		// A new prefix set while playing starts that animation from its first frame.
		if (namePrefix != shownPrefix) {
			ResetToBeginning();
			return;
		}
		elapsed += Time.deltaTime;
		float step = 1f / framesPerSecond;
		while (elapsed >= step) {
			elapsed -= step;
			if (frame + 1 < frameCount) {
				frame++;
			} else if (loop) {
				frame = 0;
			} else {
				// Stopped before the callback, so a handler may Play again or change the prefix.
				playing = false;
				if (onPlayed != null) {
					onPlayed();
				}
				return;
			}
			Show();
		}
	}

	void Show() {
		// Fetched here, as Play may come before Awake on an object that is still inactive.
		if (sprite == null) {
			sprite = GetComponent<UISprite>();
		}
		shownPrefix = namePrefix;
		sprite.spriteName = namePrefix + "/" + frame.ToString("0000");
	}
}
