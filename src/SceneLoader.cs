/*
 * Loads scenes additively with activation held back until a delay passes, then swaps the active
 * scene, unloads the old one and clears the loading screen. One instance survives scene changes
 * through the static Self. Update runs the fade-in, the fade-out and the load wait each frame from
 * shared timers.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class SceneLoader : MonoBehaviour {
  public static SceneLoader Self = null;

  public Image LoadingScreenBlack;
  public Image LoadingScreenAni;
  public Text LoadingScreenText;

  public float FadeDur = 0.25f;
  float timer;
  bool fadeIn;
  bool fadeOut;

  public bool loadingLevel;
  AsyncOperation async;

  string levelToLoad = string.Empty;
  string currentScene = string.Empty;

  Color invis = new Color(1, 1, 1, 0);

  float levelLoadDur;
  float levelLoadTimer;
  /// <summary>
  /// The first instance registers itself, persists across loads and caps the frame rate at 30;
  /// later copies destroy themselves.
  /// </summary>
  void Awake() {
    // If there is no existing instance, register this object to access
    // it statically.
    if (Self == null) {
      Self = this;
      DontDestroyOnLoad(Self);
      Application.targetFrameRate = 30;
    }

    // If there already is an existing instance, destry this object to
    // ensure there is only one at a time.
    else {
      Destroy(gameObject);
    }
  }

  // Use this for initialization
  void Start() {
    if (SceneManager.GetActiveScene() == SceneManager.GetSceneByName("MainMenu")) {
      currentScene = "MainMenu";
    }
  }

  // Update is called once per frame
  void Update() {
    // Fade-in lerps the overlay from clear to full over FadeDur; with FadeDur 0.25, after 0.1 s
    // alpha is 0.4.
    if (fadeIn) {
      if (timer < FadeDur) {
        timer += Time.deltaTime;
        LoadingScreenBlack.color = Color.Lerp(Color.clear, Color.black, timer / FadeDur);
        LoadingScreenAni.color = Color.Lerp(invis, Color.white, timer / FadeDur);
        LoadingScreenText.color = Color.Lerp(invis, Color.white, timer / FadeDur);
      }
      else {
        LoadingScreenBlack.color = Color.black;
        LoadingScreenAni.color = Color.white;
        LoadingScreenText.color = Color.white;

        timer = FadeDur;
        fadeIn = false;
      }
    }
    if (fadeOut) {
      if (timer > 0) {
        timer -= Time.deltaTime;
        LoadingScreenBlack.color = Color.Lerp(Color.clear, Color.black, timer / FadeDur);
        LoadingScreenAni.color = Color.Lerp(invis, Color.white, timer / FadeDur);
        LoadingScreenText.color = Color.Lerp(invis, Color.white, timer / FadeDur);
      }
      else {
        LoadingScreenBlack.color = Color.clear;
        LoadingScreenAni.color = invis;
        LoadingScreenText.color = invis;
        timer = 0;
        fadeOut = false;
      }
    }
    if (loadingLevel) {
      if (levelLoadTimer < levelLoadDur) {
        levelLoadTimer += Time.deltaTime;
      }
      else {

        // If the wait is over but loading is not, the overlay is cut to black only when no fade
        // has started, since the test is for alpha exactly 0.
        if (!async.isDone) {
          if (Self.LoadingScreenBlack.color.a == 0) {
            CutToBlackScreen();
          }
        }

        async.allowSceneActivation = true;

        // Once the new scene is loaded it becomes active, and the scene recorded at call time is
        // unloaded; the load timer and flag reset for the next call.
        if (SceneManager.GetSceneByName(levelToLoad).isLoaded) {

          string tempSceneName = currentScene;
          SceneManager.SetActiveScene(SceneManager.GetSceneByName(levelToLoad));
          currentScene = levelToLoad;
          InitializeLevel(currentScene);
          SceneManager.UnloadScene(SceneManager.GetSceneByName(tempSceneName));
          levelToLoad = string.Empty;

          levelLoadTimer = 0;
          loadingLevel = false;

          if (async.isDone) {
            async = null;
          }
          RemoveBlackScreen();
        }
      }
    }
  }

  void InitializeLevel(string level) {
    switch (level) {
      case "MainMenu":
        break;
      case "Level1":
        break;
      case "Level2":
        break;
      case "Level3":
        break;
      default:
        break;
    }
  }

  public void LoadLevelAfterXSeconds(string level, float sec, bool fadeAtStart) {
    // If a load is already running, a second call reuses that operation and its level. It still
    // overwrites the timer. A finished one (kept when the level reloaded itself) is replaced.
    if (async == null || async.isDone) {
      async = SceneManager.LoadSceneAsync(level, LoadSceneMode.Additive);
      async.allowSceneActivation = false;
      levelToLoad = level;
    }

    if (fadeAtStart) {
      FadeToBlackScreen();

    }

    // Recorded now so that Update unloads the scene that was active when the load was requested.
    currentScene = SceneManager.GetActiveScene().name;

    loadingLevel = true;
    levelLoadDur = sec;
  }

  public static void FadeToBlackScreen() {
    Self.timer = 0;
    Self.fadeIn = true;
  }

  public static void FadeOutOfBlackScreen() {
    Self.timer = Self.FadeDur;
    Self.fadeOut = true;
  }
  public static void CutToBlackScreen() {
    Self.LoadingScreenBlack.color = Color.black;
    Self.LoadingScreenAni.color = Color.white;
    Self.LoadingScreenText.color = Color.white;
  }

  IEnumerator CutToBlackAfterXSeconds(float dur) {
    yield return new WaitForSeconds(dur);
    CutToBlackScreen();
  }

  /// <summary>
  /// Ani and Text end fully transparent here, as after a finished fade-out.
  /// </summary>
  public static void RemoveBlackScreen() {
    Self.LoadingScreenBlack.color = Color.clear;
    Self.LoadingScreenAni.color = Color.clear;
    Self.LoadingScreenText.color = Color.clear;
  }
}
