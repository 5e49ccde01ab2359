/*
 * Settings screen controller that wires six child buttons to one click handler, which toggles
 * sound, opens a mail link or the social page, or returns to the bus scene. Awake looks up the
 * children by name, and OnEnable and OnDisable add and remove the shared handler. Start syncs the
 * sound button's sprite with the stored setting and logs an analytics visit.
 */
using UnityEngine;

public class SettingScript : MonoBehaviour {
    private GameObject btnSound;
    private GameObject btnCode;
    private GameObject btnCredits;
    private GameObject btnContact;
    private GameObject btnFacebook;
    private GameObject btnClose;
    private string LinkFacebookApp = "fb://profile/000000000000000";
    private string LinkFacebookAddress = "https://www.facebook.com/examplewordgame/";
    // Use this for initialization
    void Awake () {
        // Each child must exist under this transform with exactly these names, or FindChild
        // returns null and reading gameObject throws.
        btnSound = transform.FindChild ("btnSound").gameObject;
        btnCode = transform.FindChild ("btnCode").gameObject;
        btnCredits = transform.FindChild ("btnCredits").gameObject;
        btnContact = transform.FindChild ("btnContact").gameObject;
        btnFacebook = transform.FindChild ("btnFacebook").gameObject;
        btnClose = transform.FindChild ("btnClose").gameObject;
    }

    void OnEnable() {
        // Subscribing here and unsubscribing in OnDisable keeps one handler per button, even when
        // the panel is disabled and enabled again.
        UIEventListener.Get (btnSound).onClick += OnButton;
        UIEventListener.Get (btnCode).onClick += OnButton;
        UIEventListener.Get (btnCredits).onClick += OnButton;
        UIEventListener.Get (btnContact).onClick += OnButton;
        UIEventListener.Get (btnFacebook).onClick += OnButton;
        UIEventListener.Get (btnClose).onClick += OnButton;
    }

    void OnDisable() {
        UIEventListener.Get (btnSound).onClick -= OnButton;
        UIEventListener.Get (btnCode).onClick -= OnButton;
        UIEventListener.Get (btnCredits).onClick -= OnButton;
        UIEventListener.Get (btnContact).onClick -= OnButton;
        UIEventListener.Get (btnFacebook).onClick -= OnButton;
        UIEventListener.Get (btnClose).onClick -= OnButton;
    }
	
	// Start is called before the first frame update
	void Start () {
        UpdateSoundButton (GameData.IsSoundEnabled ());
        WordzAnalytics.SendEvent (WordzAnalytics.LinkSetting);
	}
	
	// Update is called once per frame
	void Update () {
    }

    /// <summary>
    /// Tells the buttons apart by reference. The sound toggle plays no click, while contact, social
    /// and close play the click before acting.
    /// </summary>
    private void OnButton(GameObject btn) {
        if (btn == btnSound) {
            UpdateSoundButton(GameData.ToggleSound ());
        } else if (btn == btnCode) {
        } else if (btn == btnCredits) {
        } else if (btn == btnContact) {
            SoundManager.i.PlaySfx (SoundManager.CLICK);
            WordzAnalytics.SendEvent (WordzAnalytics.LinkContactUs);
            Application.OpenURL ("mailto:support@wordgame.example?subject=&body=");
        }
        else if(btn == btnFacebook){
            SoundManager.i.PlaySfx (SoundManager.CLICK);
            WordzAnalytics.SendEvent (WordzAnalytics.LinkFacebook);
            OpenFacebookPage ();
        } else if(btn == btnClose){
            SoundManager.i.PlaySfx (SoundManager.CLICK);
            Application.LoadLevel ("SceneBus");
        }
    }

    /// <summary>
    /// flag is the current sound state: when true the button shows the soundoff sprite and the menu
    /// music starts, otherwise the soundon sprite shows and the music stops.
    /// </summary>
    private void UpdateSoundButton(bool flag) {
        if (flag) {
            btnSound.transform.GetComponent<UISprite> ().spriteName = "btnset_soundoff";
            SoundManager.i.PlayBgm (SoundManager.BGM_MENU);
        } else {
            btnSound.transform.GetComponent<UISprite> ().spriteName = "btnset_soundon";
            SoundManager.i.StopBgm ();
        }
    }

    /// <summary>
    /// Opens the app link first, then also opens the web address when the level time measured
    /// across that call is at most one second.
    /// </summary>
    private void OpenFacebookPage() {
        string browserUrl = LinkFacebookAddress;
        string facebookUrl = LinkFacebookApp;
        float before = Time.timeSinceLevelLoad;
        Application.OpenURL (facebookUrl);
        float after = Time.timeSinceLevelLoad;
        if (after - before <= 1f) {
            Application.OpenURL (browserUrl);
        }
    }
}
