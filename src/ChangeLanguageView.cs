/*
 * Language selection screen whose close button does nothing while the loading indicator is active;
 * otherwise it plays the button sound, hides the indicator and switches to the home view.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeLanguageView : View {

    public void OnCloseButtonClick()
    {
        if (SingletonMono<GUIManager>.instance.LoadingIndicator.activeInHierarchy)
        {
            return;
        }
        // The flag is written only on the first close, so the key exists from then on and later
        // closes leave its value alone.
        if (!PlayerPrefs.HasKey("LOCALIZATION_CONFIG_KEY"))
        {
            PlayerPrefs.SetInt("LOCALIZATION_CONFIG_KEY", 1);
            PlayerPrefs.Save();
        }

        SingletonMono<AudioManager>.instance.ButtonPlay();
        SingletonMono<GUIManager>.instance.HideLoadingIndicator();
        ViewManager.SwitchView(ViewIndex.HomeView);
    }

    public override void WalkedIn()
    {
        gameObject.SetActive(true);
    }

    public override void WalkedOut()
    {
    }
}
