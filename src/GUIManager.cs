/*
 * Coordinates app-wide UI. It resets the time scale on load and sets up the camera and music on
 * start. It switches between the home menu and play by toggling the main UI and DataManager's
 * session flags. It also shows a loading indicator that turns into a timeout dialog if nothing
 * hides it in time.
 */
using UnityEngine;

public class GUIManager : SingletonMono<GUIManager> {

    public static float screenScale = 1;

    public InGame inGameUI;
    public MainUI mainUI;

    public float screenAspect
    {
        get
        {
            // Height over width, so a 1080×1920 portrait screen gives about 1.78.
            return (float)Screen.height / (float)Screen.width;
        }
    }

	// Use this for initialization
	void Awake () {
        // Makes game time run at normal speed whenever this object loads, whatever value it held
        // before.
        Time.timeScale = 1;
    }

    // Use this for initialization
    void Start () {
        UICamera.mainCamera.orthographicSize = 1;
        this.transform.localScale = Vector3.one;
        AudioManager.instance.bgm.Play();
	}

    public void PlayToHome()
    {
        AudioManager.instance.bgm.Play();
        DataManager.instance.isInPlayingScene = false;
        GUIManager.instance.mainUI.gameObject.SetActive(true);
        DataManager.instance.curLevelRecord = null;
        // Clears the per-session play state so the next game starts fresh.
        DataManager.instance.PlayingRandomMode = false;
        DataManager.instance.nextLevel = false;
        if (!DataManager.instance.RemoveAds)
        {
            GeneralAdsManager.instance.HideBannerAds();
        }
    }

    public void HomeToPlay()
    {
        DataManager.instance.isInPlayingScene = true;
        GUIManager.instance.mainUI.gameObject.SetActive(false);

        // Hide all view when transitioning from main menu to in-game scene
        TimerManager.instance.HideMainMoveText();
        ViewManager.instance.curView = ViewIndex.EmptyView;
    }

    public GameObject LoadingIndicator;    

    public void ShowLoadingIndicator(bool showLoadingText = true)
    {
        // Clears any pending timeout first, so repeated calls restart the countdown instead of
        // stacking several dialogs.
        CancelInvoke("ConnectionTimeout");
        LoadingIndicator.SetActive(true);

        if (showLoadingText){
            LoadingIndicator.GetComponent<UnityEngine.UI.Text>().text = "Loading...";
        } else {
            LoadingIndicator.GetComponent<UnityEngine.UI.Text>().text = string.Empty;
        }

        // The timeout is invoked by its method name, so renaming ConnectionTimeout would silently
        // stop it from firing.
        Invoke("ConnectionTimeout", GameConfig.CONNECT_SERVER_TIMEOUT);
    }    

    public void HideLoadingIndicator()
    {
        // Cancelling here stops the timeout dialog from appearing after loading has already
        // finished.
        CancelInvoke("ConnectionTimeout");
        LoadingIndicator.SetActive(false);
    }

    public void ConnectionTimeout()
    {
        LoadingIndicator.SetActive(false);
        DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam(LocalizationManager.StringForKey("Connect to server time out."), null));
    }
}
