/*
 * Pause panel: WalkedIn slides it in from 800 units above and, once the slide ends, freezes time
 * and sets the Pause state. Each button restores Time.timeScale to 1 before resuming, going home
 * or reloading the Play scene.
 */
using UnityEngine;

public class PauseView : View {

    public void OnButtonResume()
    {
        SingletonMono<AudioManager>.instance.ButtonPlay();
        // Undoes the freeze set in FinishedWalkedIn.
        Time.timeScale = 1;
        SingletonMono<GameManager>.instance.gameState = GameState.Playing;
       
        ViewManager.SwitchView(ViewIndex.EmptyView);

    }
    
    public void OnButtonHome()
    {
        SingletonMono<AudioManager>.instance.bgmIngame.Stop();
        SingletonMono<AudioManager>.instance.ButtonPlay ();
        Time.timeScale = 1;
		SingletonMono<GUIManager>.instance.inGameUI.GetComponent<InGame>().OnControlButtonClick(true);
        SingletonMono<GameManager>.instance.gameState = GameState.GameOver;
        

        // Loads Home behind the empty view, then opens the level package view.
        ViewManager.SwitchView(ViewIndex.EmptyView, () => {
        									TransitionManager.Instance.LoadScene("Home", true, () => {
        									ViewManager.SwitchView(ViewIndex.LevelPackageView);
                                            SingletonMono<GUIManager>.instance.PlayToHome();
        					});
							
					} ); //show back then load home scene
    }
	
	public void OnButtonReplay()
	{	
	    SingletonMono<AudioManager>.instance.bgmIngame.Stop();
        SingletonMono<AudioManager>.instance.ButtonPlay ();
        Time.timeScale = 1;
        // Replay reloads the Play scene rather than resuming the current run.
        ViewManager.SwitchView(ViewIndex.EmptyView, () => {
							TransitionManager.Instance.LoadScene ("Play", true);
						});
    }


    public override void WalkedIn()
    {
        this.gameObject.SetActive(true);
        
        iTween.MoveFrom(this.gameObject, iTween.Hash("x", 0, "y", 800, "islocal", true, "time", WalkInEffect(), "oncomplete","FinishedWalkedIn", "oncompletetarget", this.gameObject));
               
    }
    
    void FinishedWalkedIn()
    {
        Time.timeScale = 0;
        SingletonMono<GameManager>.instance.gameState = GameState.Pause;
    }
    
    public override void WalkedOut()
    {

    }

}
