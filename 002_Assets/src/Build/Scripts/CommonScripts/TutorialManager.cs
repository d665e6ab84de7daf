/*
 * Decides, on a loading screen, whether the tutorial runs, then moves on to the game or the main
 * menu. When the tutorial is due, the map is preloaded and a button appears after the arrow
 * animation; clicking it fills the arrow and loads the game scene. Otherwise the main menu loads
 * automatically after the same delay.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour {

	public static bool TutorialInAction = false;

    public LoadingArrowMover ArrowMover;

    public UIButton ClickToButton;
    public UILabel ClickToLabel;

    public static bool FromInGameTutorial;

	void Start () {
        if (FromInGameTutorial)
        {
            TutorialInAction = true;
        }
        else
        {
            // The tutorial runs when it is forced from in-game or when TutorialDone has not been
            // stored.
            TutorialInAction = !CryptoPlayerPrefsX.GetBool("TutorialDone");
        }
        if (TutorialInAction)
        {
            ClickToButton.gameObject.SetActive(false);
        }

        Application.backgroundLoadingPriority = ThreadPriority.Low;
        if (TutorialInAction)
        {
            Singleton<MapManager>.Instance.PreloadNewMap();
            Invoke("LoadTutorialLevel", ArrowMover.Delay4 + ArrowMover.DurationOfOne);
        }
        else
        {
            Invoke("LoadNextLevel", ArrowMover.Delay4 + ArrowMover.DurationOfOne);
        }

        UIEventListener.Get(ClickToButton.gameObject).onClick += ButtonClicked;
	}

    void OnDestroy()
    {
        UIEventListener.Get(ClickToButton.gameObject).onClick -= ButtonClicked;
    }

    void LoadTutorialLevel()
    {
        ClickToLabel.gameObject.SetActive(true);
        ClickToButton.gameObject.SetActive(true);
    }

    void LoadNextLevel()
    {
        if (TutorialInAction)
        {
            Application.LoadLevel("GameScene01");
        }
        else
        {
            Application.LoadLevel("MainMenu01");
        }
    }

    public static void TutorialDone()
    {
        TutorialInAction = false;
        CryptoPlayerPrefsX.SetBool("TutorialDone", true);
    }

    public static void ShowInGameTutorial()
    {
        // The loading scene's Start reads this flag and forces the tutorial.
        FromInGameTutorial = true;
        Application.LoadLevel("LoadingFromMenuToGame");
    }

    void ButtonClicked(GameObject go)
    {
        // Cancels any pending automatic load, so only the load started by this click happens.
        CancelInvoke();
        ArrowMover.JustFillIt();

        Invoke("LoadNextLevel", 0.05f);
    }
}
