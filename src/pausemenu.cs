/*
 * Runs a pause menu with panels for options, restart, quit, a second quit prompt, a how-to-play
 * screen and credits. Escape or startbutton toggles Pause and Unpause. These set Time.timeScale,
 * park or restore the game UI, and show the pause panel or hide every other panel. Button handlers
 * swap the pause panel for one submenu and back, each tracked by a matching flag. The tutorial and
 * credits screens close on any key, checked in Update. The options toggle fullscreen, music and
 * all audio, keeping each button label in step with its state.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;

public class pausemenu : MonoBehaviour {

	float pauseMenuTimer;
	public Canvas pauseMenu;
	bool paused;
	bool isPauseDisplaying;
	AudioSource music;
	AudioSource beachsounds;
	bool musicisplaying;
	bool isAudioPlaying;
	public GameObject muteaudiobutton;
	/// <summary>
	/// Axis value a stick or key must reach to count as up or down; 0.75 means three quarters of
	/// full deflection.
	/// </summary>
	public float triggerPoint = 0.75f;
	private bool isFullscreen;

	public Canvas optionsMenu;

	public GameObject playerobj;

	public GameObject fullscreenbutton;
	public GameObject musicbutton;
	public GameObject restartPanel;
	public GameObject pausePanel;
	public GameObject quitPanel;
	public GameObject quitpanel2;
	public GameObject optionsPanel; 
	public Image howToPlayScreen;
	public Image creditsImage;
	public Image background;

	public GameObject gameUI;
	/// <summary>
	/// Game UI position saved in Start so that Unpause can move the UI back after Pause parks it at
	/// 9999,9999,9999.
	/// </summary>
	Vector3 realuipos;
	public GameObject QuitButton;
	public GameObject ResumeButton;
	public GameObject Howtoplaybutton;
	public GameObject Optionsbutton;

	public float FadeTime = 1f;

	public bool isOptionsDisplaying;
	public bool isTutDisplaying;
	public bool isCreditsDisplaying;
	public bool isRestartDisplaying;
	public bool isQuitDisplaying;

	public GameObject boatcanvas;
	bool gameended;
	public GameObject pausemenuobject;

	public Color clearcolor;


	public AudioClip menusound;
	public AudioClip menuclick;

	public void PlayMenuSound(){
		// The clip plays with time scale 1, and the scale is then left at 0 whatever it was
		// before; ResumeGameButton and ResumePressed call Unpause afterwards to set it back to 1.
		Time.timeScale = 1f;
		AudioSource.PlayClipAtPoint (menusound, new Vector3(0f, 0f, 0f),1f);
		Time.timeScale = 0f;
	}

	public void PlayClickSound(){
		Time.timeScale = 1f;
		AudioSource.PlayClipAtPoint (menuclick, new Vector3(0f, 0f, 0f),1f);
		Time.timeScale = 0f;
	}


	void HandlePauseMenuInput()
    {
        if (!isPauseDisplaying)
        {
            return;
        }

        // Unscaled time is used because Time.timeScale is 0 while paused, which would make scaled
        // deltaTime zero.
        pauseMenuTimer += Time.unscaledDeltaTime;

        if (CrossPlatformInputManager.GetAxisRaw("kPlayerVertical") <= -triggerPoint || 
            CrossPlatformInputManager.GetAxisRaw("j1PlayerVertical") <= -triggerPoint || 
            CrossPlatformInputManager.GetAxisRaw("j2PlayerVertical") <= -triggerPoint )
        {
        }
        else if (CrossPlatformInputManager.GetAxisRaw("kPlayerVertical") >= triggerPoint ||
            CrossPlatformInputManager.GetAxisRaw("j1PlayerVertical") >= triggerPoint || 
            CrossPlatformInputManager.GetAxisRaw("j2PlayerVertical") >= triggerPoint )
        {
        }

        if (CrossPlatformInputManager.GetButtonDown("kJump"))
        {
        }

        // j1Action1 closes the menu, but only while the pause panel is showing, per the early
        // return above.
        if (CrossPlatformInputManager.GetButtonDown("j1Action1"))
        {
            Unpause();

        }
    }

	// Use this for initialization
	void Start () {


		gameUI = GameObject.Find ("gameUI");
		// Captured before the Unpause at the end of Start, which writes this position back.
		realuipos = gameUI.transform.position;

		clearcolor = new Color(1f, 1f, 1f, 1f);
		Color translucentBlack = new Color (0f, 0f, 0f, .45f);


		// Both images start opaque white; the HideTut and HideCredits calls inside the final
		// Unpause then fade them out over FadeTime.
		howToPlayScreen.color = clearcolor;
		creditsImage.color = clearcolor;
		background.color = translucentBlack;
		gameended = false;

		// Scene objects named exactly GameMusic and beachsounds, each with an AudioSource, must
		// exist, or Start throws here.
		music = GameObject.Find ("GameMusic").GetComponent<AudioSource> ();
		beachsounds = GameObject.Find ("beachsounds").GetComponent<AudioSource> ();
		music.Play ();
		beachsounds.Play ();

		musicisplaying = true;
		isAudioPlaying = true;

		playerobj = GameObject.Find ("Player");

		isFullscreen = Screen.fullScreen;
		if (isFullscreen) {
			fullscreenbutton.GetComponentInChildren<Text>().text = "FULLSCREEN: on";
		} else {
			fullscreenbutton.GetComponentInChildren<Text>().text = "FULLSCREEN: off";
		}
		// musicisplaying and isAudioPlaying were set true just above, so these branches pick the
		// "on" labels.
		if (musicisplaying) {
			musicbutton.GetComponentInChildren<Text>().text = "MUSIC: on";
		} else {
			musicbutton.GetComponentInChildren<Text>().text = "MUSIC: off";
		}
		if (isAudioPlaying) {
			muteaudiobutton.GetComponentInChildren<Text>().text = "AUDIO: on";
		} else {
			muteaudiobutton.GetComponentInChildren<Text>().text = "AUDIO: off";
		}

		Unpause();
	}


	public void ToggleFullScreen(){
		if (isFullscreen) {
			isFullscreen = false;
			Screen.fullScreen = false;
			fullscreenbutton.GetComponentInChildren<Text>().text = "FULLSCREEN: off";
		} else {
			isFullscreen = true;
			Screen.fullScreen = true;
			fullscreenbutton.GetComponentInChildren<Text>().text = "FULLSCREEN: on";
		}
	}

	// Update is called once per frame
	void Update () {

		// The pause key takes priority; tutorial and credits input is checked only on frames
		// without it.
		if (Input.GetKeyDown(KeyCode.Escape) || (Input.GetButtonDown("startbutton")))
        {

            if (!paused)
            {
                Pause();
            }
            else if (paused)
            {
                Unpause();
            }
        }
        else if (isTutDisplaying)
        {
            HandleTutInput();
        }
        else if (isCreditsDisplaying)
        {
            HandleCreditInput();
        }
	}

    void HandleTutInput()
    {
        if (!isTutDisplaying)
        {
            return;
        }
        // Any key, mouse buttons included, returns from the tutorial to the pause panel.
        if (Input.anyKeyDown)
        {
            HideTut();
            ShowPause();
        }
    }


	void HandleCreditInput()
	{
		if (!isCreditsDisplaying)
		{
			return;
		}
		if (Input.anyKeyDown)
		{
			HideCredits();
			ShowPause();
		}
	}

	void Pause () {
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
		// A Special_TimeStop on this same object is told the special is in use here, and told it
		// is done in Unpause.
		GetComponent<Special_TimeStop> ().PlayerUsedSpecial ();
		// The game UI is moved far away rather than disabled, and Unpause moves it back to
		// realuipos.
		gameUI.transform.position = new Vector3 (9999, 9999, 9999);
		paused = true;

		pauseMenu.enabled = true;
		Time.timeScale = 0;
		// Every submenu is hidden so the menu always opens on the pause panel alone.
		ShowPause ();
		HideCredits ();
		HideTut ();
		HideOptions ();
		HideRestart ();
		HideQuit ();
		HideQuit2 ();
	}

	/// <summary>
	/// Unlike Pause, this leaves Time.timeScale and paused as they are, shows boatcanvas instead of
	/// the pause panel, and does not hide quitpanel2.
	/// </summary>
	public void EndGameMenu(){
		pauseMenu.enabled = true;
		gameended = true;
		HidePause ();
		HideCredits ();
		HideTut ();
		HideQuit ();
		HideRestart ();
		HideOptions ();
		Cursor.lockState = CursorLockMode.None;
		Cursor.visible = true;
		boatcanvas.SetActive (true);

	}
		 void Unpause () {
		GetComponent<Special_TimeStop> ().PlayerIsDoneUsingSpecial ();
		paused = false;
		pauseMenu.enabled = false;
		Time.timeScale = 1;
		gameUI.transform.position = realuipos;
		// Volumes are reset to fixed levels on every unpause: 0.427 for music and 0.232 for beach
		// sounds.
		music.volume = .427f;
		beachsounds.volume = .232f;
		HidePause ();
		HideCredits ();
		HideTut ();
		HideRestart ();
		HideQuit ();
		HideQuit2 ();
	}


	public void QuitGame () {
		Application.Quit ();
	}
	public void ResumeGameButton () {
		PlayClickSound ();
		Unpause ();
	}
	public void MuteAllAudio(){
		if (isAudioPlaying) {
			isAudioPlaying = false;
			// AudioListener.volume is global, so this silences every source, menu clicks included,
			// separately from the MuteMusic toggle.
			AudioListener.volume = 0;
			muteaudiobutton.GetComponentInChildren<Text>().text = "AUDIO: off";
		} else {
			isAudioPlaying = true;
			AudioListener.volume = 1;
			muteaudiobutton.GetComponentInChildren<Text>().text = "AUDIO: on";
		}
	}
	public void MuteMusic(){
		if (musicisplaying) {
			musicisplaying = false;
			music.Pause ();
			beachsounds.Pause ();
			musicbutton.GetComponentInChildren<Text>().text = "MUSIC: off";
		} else {
			musicisplaying = true;
			music.Play ();
			beachsounds.Play ();
			musicbutton.GetComponentInChildren<Text>().text = "MUSIC: on";
		}
	}
	public void RestartGame () {
		// Reloads the active scene by its build index.
		SceneManager.LoadScene (SceneManager.GetActiveScene().buildIndex);
	}
	public void CancelRestart () {
		PlayClickSound ();
		HideRestart ();
		ShowPause ();
	}
	public void CancelQuit () {
		PlayClickSound ();
		HideQuit ();
		ShowPause ();
	}
	public void CancelOptions () {
		PlayClickSound ();
		HideOptions ();
		ShowPause ();
	}

	public void ResumePressed () {
		PlayClickSound ();
		Unpause ();
	}

	public void OptionsPressed () {
		PlayClickSound ();
		HidePause ();
		ShowOptions ();

		}

	public void HowToPlayPressed () {
		PlayClickSound ();
		HidePause ();
		ShowTut();

	}

	public void CreditPressed (){
		PlayClickSound ();
		HidePause ();
		ShowCredits ();
	}

	public void ResetPressed () {
		PlayClickSound ();
		HidePause ();
		ShowRestart ();

	}

	public void QuitPressed () {
		PlayClickSound ();
		HidePause ();
		ShowQuit ();
    }

	/// <summary>
	/// Unlike QuitPressed, this keeps the pause panel shown and opens the second quit panel over
	/// it; CancelQuit2 hides only that panel.
	/// </summary>
	public void QuitPressed2 () {
		PlayClickSound ();

		ShowQuit2 ();
	}

	public void ShowQuit2()
	{
		quitpanel2.SetActive(true);

	}

	public void ShowPause()
	{
		pausePanel.SetActive(true);
		isPauseDisplaying = true;

	}

	public void HidePause()
	{
		pausePanel.SetActive(false);
		isPauseDisplaying = false;
	}

	public void ShowTut()
	{
		
		// ignoreTimeScale true lets the fade run while Time.timeScale is 0; the image and its
		// child Text fade together over FadeTime seconds.
		howToPlayScreen.CrossFadeAlpha (1f, FadeTime, true);
		howToPlayScreen.gameObject.GetComponentInChildren<Text>().CrossFadeAlpha(1f, FadeTime, true);
		// The background tint fades toward black here, and the Hide methods fade it back to white;
		// the final false leaves alpha out of the fade.
		background.CrossFadeColor (Color.black, FadeTime, true, false);
		isTutDisplaying = true;
	}

	public void HideTut()
	{
		howToPlayScreen.CrossFadeAlpha (0f, FadeTime, true);
		howToPlayScreen.gameObject.GetComponentInChildren<Text>().CrossFadeAlpha(0f, FadeTime, true);
		background.CrossFadeColor (Color.white, FadeTime, true, false);
		isTutDisplaying = false;
	}

	public void ShowCredits()
	{
		
		creditsImage.CrossFadeAlpha (1f, FadeTime, true);
		creditsImage.gameObject.GetComponentInChildren<Text>().CrossFadeAlpha(1f, FadeTime, true);
		background.CrossFadeColor (Color.black, FadeTime, true, false);
		isCreditsDisplaying = true;
	}

	public void HideCredits()
	{
		
		creditsImage.CrossFadeAlpha (0f, FadeTime, true);
		creditsImage.gameObject.GetComponentInChildren<Text>().CrossFadeAlpha(0f, FadeTime, true);
		background.CrossFadeColor (Color.white, FadeTime, true, false);
		isCreditsDisplaying = false;
	}

	public void ShowOptions()
	{
		optionsPanel.SetActive(true);
		isOptionsDisplaying = true;
	}

	public void HideOptions()
	{
		
		optionsPanel.SetActive(false);
		isOptionsDisplaying = false;
	}

	public void ShowRestart()
	{
		// Restart and quit panels appear instantly with SetActive, while only the background tint
		// fades.
		restartPanel.SetActive (true);
		background.CrossFadeColor (Color.black, FadeTime, true, false);
		isRestartDisplaying = true;
	}

	public void HideRestart()
	{
		restartPanel.SetActive (false);
		background.CrossFadeColor (Color.white, FadeTime, true, false);
		isRestartDisplaying = false;

	}

	public void ShowQuit()
	{
		quitPanel.SetActive (true);
		background.CrossFadeColor (Color.black, FadeTime, true, false);
		isQuitDisplaying = true;

	}

	public void HideQuit()
	{
		quitPanel.SetActive (false);
		background.CrossFadeColor (Color.white, FadeTime, true, false);
		isQuitDisplaying = false;

	}

    public void HideQuit2()
    {
        quitpanel2.SetActive(false);

    }
    public void CancelQuit2()
    {
        PlayClickSound();

        HideQuit2();
    }
}
