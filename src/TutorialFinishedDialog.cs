/*
 * Dialog shown when the tutorial ends. Home sets DataManager to level 1 of the classic mechanic
 * and loads the Play scene through an empty view. Restart hides this dialog and shows the basic
 * tutorial again with the row rule message. WalkedIn points the canvas at the UICamera before the
 * base entry runs; WalkedOut slides the dialog up to y 1300.
 */
using UnityEngine;
using UnityEngine.UI;
public class TutorialFinishedDialog : BaseDialog {

    public Text message;

    public override void Setup (DialogParams _dialogParams) 
	{
        SingletonMono<GameManager>.instance.gameState = GameState.Pause;
        message.text = (_dialogParams as BasicOKDialogParam).message;
	}

    public void OnClickHomeBtn()
    {
        SingletonMono<DataManager>.instance.curMechanic = GameMechanic.Classic;
        // Both records use ID 1, matching the curLevelChoose and gameplayLevelCount of 1 set
        // below.
        SingletonMono<DataManager>.instance.curLevelRecord = ConfigManager.configMap.GetConfigBoardRecordByID(1);
        SingletonMono<DataManager>.instance.curLevelMechanicRecord = ConfigManager.configMechanic.GetConfigMechanicByID(1);
        SingletonMono<DataManager>.instance.curLevelChoose = 1;
        SingletonMono<DataManager>.instance.gameplayLevelCount = 1;

        ViewManager.SwitchView(ViewIndex.EmptyView, () =>
        {
            TransitionManager.Instance.LoadScene("Play", true, null);
        });
        DialogManager.Hide();
    }

    public void OnClickRestartBtn()
    {
        // The game stays paused while this dialog is swapped for the tutorial dialog.
        SingletonMono<GameManager>.instance.gameState = GameState.Pause;
        DialogManager.Hide();
        DialogManager.Show(DialogIndex.BasicTutorial, new BasicOKDialogParam
            (LocalizationManager.StringForKey("Unique candies each row. No repeating candy on any row."), null));

    }


    override public void WalkedIn()
    {
        transform.FindChild("NewUITutorFinishDialog").GetComponent<Canvas>().worldCamera = GameObject.Find("UICamera").GetComponent<Camera>();
        // The canvas camera is set first, then BaseDialog's own WalkedIn runs.
        base.WalkedIn();
    }

    override public void WalkedOut()
    {
        Vector3[] _pathForBlockAnimDiamond = new Vector3[2]{
                                                    transform.localPosition,
                                                    new Vector3(0, 1300, 0),
                                            };
        iTween.MoveTo(gameObject, iTween.Hash("path", _pathForBlockAnimDiamond, "islocal", true, "movetopath", false, "time", WalkOutEffect(), "easetype", iTween.EaseType.linear));
    }

}
