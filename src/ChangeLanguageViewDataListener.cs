/*
 * Drives one row of the language list. SetupLanguageWithType stores a language, loads its flag and
 * name sprites from Resources using a path built from the enum name, and marks the row as selected
 * or normal. Tapping an unselected row writes that language into LocalizationManager, asks the
 * ChangeLanguageViewScrollView three parents up to refresh the selection status, and logs a KPI
 * action. Awake must run before setup, because it caches the child images the setup writes to.
 */
using UnityEngine;
using UnityEngine.UI;


public class ChangeLanguageViewDataListener : MonoBehaviour {

    private Image countryFlag;
    private Image languageName;
    private Image rowBackground;
    public Sprite rowBackgroundNormal;
    public Sprite rowBackgroundSelected;
    private GameObject languageChecked;


    private LanguageType langType;

    private void InitComponents()
    {
        rowBackground = GetComponent<Image>();
        // The child names must match exactly: Find returns null for a missing child, and the
        // following GetComponent call then throws.
        countryFlag = transform.Find("countryFlag").GetComponent<Image>();
        languageName = transform.Find("languageName").GetComponent<Image>();
        languageChecked = transform.Find("languageChecked").gameObject;
    }

    void Awake()
    {
        InitComponents();
    }

    public Sprite LanguageNameSprite
    {
        get 
        {
           // For example, a value named English gives a path ending in text_English;
           // Resources.Load returns null when no sprite is at that path.
           return Resources.Load<Sprite>("NewTexture/ChangeLanguage/text_" + langType.ToString());
       }
    }

    public Sprite CountryFlagSprite
    {
        get
        {
           return Resources.Load<Sprite>("NewTexture/ChangeLanguage/flag_" + langType.ToString());
        }
    }

	public void SetupLanguageWithType(LanguageType type)
    {
        langType = type;
        //change flag image
        countryFlag.sprite = CountryFlagSprite;
        countryFlag.SetNativeSize();
        //change language name
        languageName.sprite = LanguageNameSprite;
        languageName.SetNativeSize();
        //row states
        CheckStatus();
    }

    public void CheckStatus()
    {
        // Only the row matching the chosen language shows the check mark and the selected
        // background; every other row hides the mark and uses the normal sprite.
        if (SingletonMono<LocalizationManager>.instance.chosenLanguage == langType)
        {
            languageChecked.gameObject.SetActive(true);
            rowBackground.sprite = rowBackgroundSelected;
            return;
        }
        else
        {
            languageChecked.gameObject.SetActive(false);
            rowBackground.sprite = rowBackgroundNormal;
        }

        return;
    }
	
    public void OnClickMe()
    {
        // Tapping the row that is already chosen changes nothing and logs nothing.
        if (SingletonMono<LocalizationManager>.instance.chosenLanguage != langType)
        {
            SingletonMono<LocalizationManager>.instance.chosenLanguage = langType;
            // The row must sit exactly three levels below the scroll view, or GetComponent finds
            // nothing here.
            transform.parent.parent.parent.GetComponent<ChangeLanguageViewScrollView>().RefeshLanguageSelectedStatus();
            SingletonMono<KPIManager>.instance.CallLogAction(KPIElement.LanguageSelected_.ToString() + langType.ToString());
        }
    }
}
