/*
 * Returns display strings for the language saved in PlayerPrefs, with Portuguese as the default
 * when nothing is stored. StringForKey looks a key up in ConfigManager's localization records and
 * reads the field for the chosen language.
 */
using UnityEngine;

public class LocalizationManager : SingletonMono<LocalizationManager>
{
    #region Public vars

    public LanguageType chosenLanguage
    {
        get
        {
            // The language is stored as the enum's int value, so reordering the LanguageType
            // members would change which language a saved value maps to.
            return (LanguageType)PlayerPrefs.GetInt("LOCALIZATION_CONFIG_KEY", (int)LanguageType.Portugese);
        }

        set
        {
            PlayerPrefs.SetInt("LOCALIZATION_CONFIG_KEY", (int)value);
            PlayerPrefs.Save();
        }
    }

    #endregion

    #region Public methods

    public static string StringForKey(string key)
    {
        // An unknown key is returned unchanged, so callers get the key text itself instead of
        // null.
        if (ConfigManager.configLocalization.GetLocalizationRecordByKey(key) == null)
        {
            return key;
        }

        string localizedString = null;

        // The record is looked up again in each case. A LanguageType value with no case here
        // leaves the result null, unlike an unknown key. A known key returns that record's field
        // as is, which may itself be empty or null.
        switch (LocalizationManager.instance.chosenLanguage)
        {
            case LanguageType.English:
                localizedString = ConfigManager.configLocalization.GetLocalizationRecordByKey(key).english;
                break;
            case LanguageType.Portugese:
                localizedString = ConfigManager.configLocalization.GetLocalizationRecordByKey(key).portugese;
                break;
            case LanguageType.Japanese:
                localizedString = ConfigManager.configLocalization.GetLocalizationRecordByKey(key).japanese;
                break;
            case LanguageType.Chinese:
                localizedString = ConfigManager.configLocalization.GetLocalizationRecordByKey(key).chinese;
                break;
            case LanguageType.Spanish:
                localizedString = ConfigManager.configLocalization.GetLocalizationRecordByKey(key).spanish;
                break;
            case LanguageType.Russian:
                localizedString = ConfigManager.configLocalization.GetLocalizationRecordByKey(key).russian;
                break;
            case LanguageType.Korean:
                localizedString = ConfigManager.configLocalization.GetLocalizationRecordByKey(key).korean;
                break;
            case LanguageType.Italian:
                localizedString = ConfigManager.configLocalization.GetLocalizationRecordByKey(key).italian;
                break;
            case LanguageType.German:
                localizedString = ConfigManager.configLocalization.GetLocalizationRecordByKey(key).german;
                break;
            case LanguageType.French:
                localizedString = ConfigManager.configLocalization.GetLocalizationRecordByKey(key).french;
                break;
            case LanguageType.Vietnamese:
                localizedString = ConfigManager.configLocalization.GetLocalizationRecordByKey(key).vietnamese;
                break;
        }
        return localizedString;
    }
    #endregion
}
