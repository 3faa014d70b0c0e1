/*
 * Reads and writes per-mechanic settings (ID, name, unlock flag, star cost and gem cost). Each one
 * is stored as MiniJSON text in PlayerPrefs under "KEY_MECHANIC_<id>". SaveLocal serializes a
 * dictionary as given. GetMechanicInfo parses it back through the string constructor and returns
 * null when nothing is stored. MechanicLevelInfo copies one level's best score, stars and rule
 * from DataManager into strings and exposes them as a string dictionary.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Text;

public class MechanicInfo
{
    /// <summary>
    /// Every argument is parsed, so a value that is not numeric or not a valid bool throws a
    /// FormatException. The star cost comes before the gem cost in the argument order.
    /// </summary>
    public MechanicInfo(string _id, string _name, string _unlock,string _starUnlock, string _gemUnlock)
    { 
        id = int.Parse(_id);
        name = _name;
        unlock = bool.Parse(_unlock);
        gemUnlock = int.Parse(_gemUnlock);
        starUnlock = int.Parse(_starUnlock);
    }

    public MechanicInfo()
    { 

    }
    #region Property
    public int id { get; set; }
    public string name { get; set; }
    public bool unlock { get; set; }
    public int gemUnlock { get; set; }
    public int starUnlock { get; set; }
    #endregion

    public static void SaveLocal(Dictionary<string, object> dataDic)
    {
        string myDataStr = Facebook.MiniJSON.Json.Serialize(dataDic);

        Debug.LogError("json data of MechanicInfo: " + myDataStr);
        // The dictionary must contain an "id" entry, or the indexer throws KeyNotFoundException.
        // The id becomes part of the key.
        PlayerPrefs.SetString("KEY_MECHANIC_" + dataDic["id"].ToString(), myDataStr);
        PlayerPrefs.Save();
    }

    public static MechanicInfo GetMechanicInfo(GameMechanic mechanic)
    {
        int mechanicID = (int)mechanic;
        string data = PlayerPrefs.GetString("KEY_MECHANIC_" + mechanicID.ToString(), string.Empty);
        if (data.Length == 0)
        {
            return null;
        }
        else
        {
            Dictionary<string, object> dataDic = Facebook.MiniJSON.Json.Deserialize(data) as Dictionary<string, object>;
            // Each value is turned back into a string and reparsed by the constructor, so the
            // stored JSON must hold all five fields.
            MechanicInfo info = new MechanicInfo(dataDic["id"].ToString(), dataDic["name"].ToString(), dataDic["unlock"].ToString(), dataDic["starUnlock"].ToString(), dataDic["gemUnlock"].ToString());
            return info;
        }
    }

    public static bool ShouldLoadNewMechanicConfig()
    {
        // Only checks the key for mechanic ID 1. If that one exists, the config counts as already
        // loaded.
        return !PlayerPrefs.HasKey("KEY_MECHANIC_1");
    }
}

public class MechanicLevelInfo
{
    public MechanicLevelInfo()
    { }

    public MechanicLevelInfo(GameMechanic _mechanic, int _level)
    { 
        packId = ((int)_mechanic).ToString();
        id = _level.ToString();
        // The star value can be the locked default for levels never unlocked, and the rule can be
        // empty when none is saved or generated.
        score = SingletonMono<DataManager>.instance.GetStoryLevelBestScore(_mechanic, _level).ToString();
        star = SingletonMono<DataManager>.instance.GetStarStoryLevel(_mechanic, _level).ToString();
        rule = SingletonMono<DataManager>.instance.GetStoryLevelRule(_mechanic, _level);
    }

    public Dictionary<string, string> InfoDictionary
    { 
        get {
            // Builds a new dictionary on every read. Any property left null by the empty
            // constructor is stored as a null value.
            Dictionary<string, string> returnInfo = new Dictionary<string, string>();
            returnInfo.Add("packId", packId);
            returnInfo.Add("id", id);
            returnInfo.Add("score", score);
            returnInfo.Add("star", star);
            returnInfo.Add("rule", rule);
            return returnInfo;
        }
    }

    #region Property
    public string packId { get; set; }
    public string id { get; set; }
    public string score { get; set; }
    public string star { get; set; }
    public string rule { get; set; }
    #endregion
}
