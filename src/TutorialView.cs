/*
 * Handles the tutorial screen's close and play buttons. On a first game inside the play scene,
 * both buttons store the FIRST_TIME_PLAY_GAME preference, switch to EmptyView and then start play
 * with the in-game tutorial; otherwise close goes to HomeView and play loads the Play scene.
 */
using UnityEngine;

public class TutorialView : View
{
    public TutorialView () { }

    public void OnCloseButtonClick ()
    {
        // Ignored while the loading indicator is visible.
        if (SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy)
            return;
        if (SingletonMono<DataManager>.instance.FirstTimePlayGame && SingletonMono<DataManager>.instance.isInPlayingScene)
        {
            PlayerPrefs.SetInt("FIRST_TIME_PLAY_GAME", 1);
            // Written at once so the preference persists even if the app quits.
            PlayerPrefs.Save();

            ViewManager.SwitchView(ViewIndex.EmptyView, 
                () => {
                    SingletonMono<GameManager>.instance.gameState = GameState.Playing;
                    SingletonMono<TutorialManager>.instance.ShowTutorial();
                }
            );
        }
        else
        {
            SingletonMono<AudioManager>.instance.ButtonPlay();
            SingletonMono<GUIManager>.instance.HideLoadingIndicator();
            ViewManager.SwitchView(ViewIndex.HomeView);
        }
    }

    public void OnPlayButtonClick ()
    {
        // This branch runs before the loading-indicator check, so it acts even while the indicator
        // is visible.
        if (SingletonMono<DataManager>.instance.FirstTimePlayGame && SingletonMono<DataManager>.instance.isInPlayingScene)
        {
            PlayerPrefs.SetInt("FIRST_TIME_PLAY_GAME", 1);
            PlayerPrefs.Save();

            ViewManager.SwitchView(ViewIndex.EmptyView, 
                () => {
                    SingletonMono<GameManager>.instance.gameState = GameState.Playing;
                    SingletonMono<TutorialManager>.instance.ShowTutorial();
                }
            );
            return;
        }

        if (SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy)
        {
            return;
        }

        SingletonMono<AudioManager>.instance.ButtonPlay ();
        // The scene load runs in the callback after the switch to EmptyView.
        ViewManager.SwitchView (ViewIndex.EmptyView,  () => {
            TransitionManager.Instance.LoadScene("Play", true, null);
        });
    }
}
