/*
 * Drives one level button on the map: it shows the level number, up to three stars and a locked or
 * unlocked background, and on click starts that level. LoadUIWithLevel stores the level and
 * mechanic and reads the star count from DataManager; a count above Const.LEVEL_LOCK means
 * unlocked. OnClickMe repeats that check, copies the level's board and mechanic records into
 * DataManager, and either shows the first-play tutorial or loads the Play scene.
 */
using UnityEngine;

using UnityEngine.UI;

public class MapLevelItem : MonoBehaviour
{

	public int level;
    public Text levelText;
    public Image star1;
    public Image star2;
    public Image star3;
    public Sprite activeStarSpite;
    public Sprite inactiveStarSprite;
    public Sprite activeLevelSprite;
    public Sprite inactiveLevelSprite;
    GameMechanic gameMechanic;
    
    void ShowStar(int starNum)
    {
        // Cases 1 and 2 only turn stars on and leave the others as they were; case 0 turns all
        // three off.
        switch (starNum)
        {
            case 0:
            star1.sprite = inactiveStarSprite;
            star2.sprite = inactiveStarSprite;
            star3.sprite = inactiveStarSprite;
            break;
            
            case 1:
            star1.sprite = activeStarSpite;
            break;
            
            case 2:
            star1.sprite = activeStarSpite;
            star2.sprite = activeStarSpite;
            break;
            
            case 3:
            star1.sprite = activeStarSpite;
            star2.sprite = activeStarSpite;
            star3.sprite = activeStarSpite;
            break;
            
            default:
            break;
        }
    }

    public void LoadUIWithLevel(int _level, GameMechanic _mechanic)
    {
        level = _level;
		gameMechanic = _mechanic;
		
        levelText.text = level.ToString();
        
		int starCount = SingletonMono<DataManager>.instance.GetStarStoryLevel(gameMechanic, level);
        // A count at or below LEVEL_LOCK is treated as locked: no stars and the inactive sprite.
        if(starCount > Const.LEVEL_LOCK)
        {
			ShowStar(starCount);
            this.GetComponent<Image>().sprite = activeLevelSprite;
        }
        else
        {
            ShowStar(0);
            this.GetComponent<Image>().sprite = inactiveLevelSprite;
        }

	}
	   
     public void OnClickMe()
     {
	 	 // Clicks are ignored while any dialog is open.
	 	 if (SingletonMono<DialogManager>.instance.isHaveDialog()) {
			 return;
		 }
        
		 // Relies on the item sitting exactly four levels below the LevelScrollView in the
		 // hierarchy.
		 LevelScrollView levelScrollView = this.transform.parent.parent.parent.parent.GetComponent<LevelScrollView>();
        
		 // Blocks clicks while the scroll view's local y is 1 or more (see canClickLevelItem).
		 if(!levelScrollView.canClickLevelItem)
         {
             return;
         }
    
       		 SingletonMono<AudioManager>.instance.ButtonPlay ();

             int starCount = SingletonMono<DataManager>.instance.GetStarStoryLevel(gameMechanic, level);
             if(starCount > Const.LEVEL_LOCK)
             {
               
                 SingletonMono<DataManager>.instance.curMechanic = gameMechanic;
                 // Both records are looked up by level number, the same id used for the star
                 // count.
                 SingletonMono<DataManager>.instance.curLevelRecord = ConfigManager.configMap.GetConfigBoardRecordByID(level);
                 SingletonMono<DataManager>.instance.curLevelMechanicRecord = ConfigManager.configMechanic.GetConfigMechanicByID(level);
                 SingletonMono<DataManager>.instance.curLevelChoose = level;
                 SingletonMono<DataManager>.instance.gameplayLevelCount = level;
                 
                // The very first play shows the tutorial dialog instead of loading the level; the
                // flag is cleared so later clicks go straight to the Play scene.
                if(SingletonMono<DataManager>.instance.FirstTimePlayGame)
                {
                    SingletonMono<DataManager>.instance.FirstTimePlayGame = false;
                    
                    DialogManager.Show(DialogIndex.BasicTutorial, new BasicOKDialogParam(LocalizationManager.StringForKey("Unique candies each row. No repeating candy on any row."), null));
                }
                    else
                    {
                        TransitionManager.Instance.LoadScene("Play", true);
                        ViewManager.SwitchView(ViewIndex.EmptyView);
                    }
             }
		
		
	}



    void LoadUI()
    {
        // Unlike LoadUIWithLevel, this only updates an unlocked item and leaves a locked one
        // unchanged.
        int starCount = SingletonMono<DataManager>.instance.GetStarStoryLevel(gameMechanic, level);
        
        if (starCount > Const.LEVEL_LOCK)
        {
            ShowStar(starCount);
            this.GetComponent<Image>().sprite = activeLevelSprite;
        }
    }

    void TestStar()
    {
        // Random.Range with ints excludes the maximum, so this writes 1 to 3 stars under
        // "starLevel" plus the level number.
        PlayerPrefs.SetInt("starLevel" + level.ToString(), Random.Range(1, 4));
        PlayerPrefs.Save();

        LoadUI();
    }
   

}
