/*
 * Sends usage KPIs through GameService coroutines, each run only when an internet check passes. On
 * Start it requests a KPI id if none is stored and then fetches the log config; if an id is
 * already stored, it fetches the config directly. CallLogAction sends an action only when logging
 * is enabled in PlayerPrefs and a non-empty id exists.
 */
using UnityEngine;
using GameServices;

public class KPIManager : SingletonMono<KPIManager>
{
    #region KPI
    public static string KPI_ENABLE_LOG_KEY = "KPI_ENABLE_LOG_KEY";

    public bool enableKPI
    {
        get
        {
            // The flag is stored as an int. Any positive value enables logging, and a missing key
            // reads as 0, so logging stays off until a positive value is stored.
            var enableLog = PlayerPrefs.GetInt(KPIManager.KPI_ENABLE_LOG_KEY, 0);

            if (enableLog > 0)
            {
                return true;
            }

            return false;
        }
    }

    public static string KPI_REQUEST_ID_KEY = "KPI_REQUEST_ID_KEY";
    public string kpiID
    {
        get
        {
            return PlayerPrefs.GetString(KPIManager.KPI_REQUEST_ID_KEY, string.Empty);
        }

        set
        {
            PlayerPrefs.SetString(KPIManager.KPI_REQUEST_ID_KEY, value);
            // Saving at once writes the id to disk, so it is kept for the next session.
            PlayerPrefs.Save();
        }
    }

    private void Start()
    {
        if (kpiID.Length == 0)
        {
            this.RequestKPIId();
        }
        else
        {
            this.CallLogConfig();
        }
    }

    public void CallLogConfig()
    {
        if (ServiceUtils.CheckInternetConnectionWithoutAlert() == true)
        {
            var gameService = new GameService();
            StartCoroutine(gameService.KPIConfigMethod("log"));
        }
    }

    public void RequestKPIId()
    {
        if (ServiceUtils.CheckInternetConnectionWithoutAlert() == true)
        {
            var gameService = new GameService();
            // The config fetch runs only from this callback, so when offline neither step runs and
            // nothing here retries.
            StartCoroutine(gameService.RequestKPIIdMethod(() =>
            {
                this.CallLogConfig();
            }));
        }
    }

    public void CallLogAction(string action)
    {
        if (ServiceUtils.CheckInternetConnectionWithoutAlert() == true && enableKPI && kpiID.Length > 0)
        {
            var gameService = new GameService();
            StartCoroutine(gameService.ActionMethod(kpiID, action, SystemInfo.deviceModel));
        }
    }

    #endregion
} // end KPIManager
