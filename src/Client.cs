/*
 * Talks to the game's web service on start to keep cached configs up to date, and offers calls to
 * upload or inspect board configs. Each request posts key 12 through GameRequest.Request and is
 * checked by RespondChecker.Validate into a typed JSON object; callbacks act only on SUCCESS.
 * GetComonConfig compares each reported version with the one saved in PlayerPrefs and routes newer
 * ones through GetConfig, which handles only the board config. The static Network methods log
 * progress and show dialogs, and a failed request can be resent from its dialog.
 */
using System;
using System.Collections.Generic;
using GameJSON;

public class Client : SingletonMono<Client>
{
	void Start () {

		GetComonConfig ();
	}

	public void ResetConfigCommon()
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["key"] = 12;

		
		GameRequest.Request("ResetConfigCommon", HttpMehod.POST, parameters, (request) => RespondChecker.Validate<ConfigCommonJSON>(request, (respondCode, json) => {
			if (respondCode == (int)ResponseCode.SUCCESS) {
				UnityEngine.Debug.LogError (json.listCommonConfig [0].Parameter);
			}
		}), null);
	}

	public void GetComonConfig()
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["key"] = 12;

		GameRequest.Request("GetCommonVersion", HttpMehod.POST, parameters, (request) => RespondChecker.Validate<ConfigCommonJSON>(request, (respondCode, json) => {
			if (respondCode == (int)ResponseCode.SUCCESS) {
				for (int i = 0; i < json.listCommonConfig.Count; i++) {
					// Example: an entry with Parameter ConfigBoard and version 3, and a saved
					// ConfigBoardVersion of 2, calls GetConfig("ConfigBoardVersion", 3). A missing
					// key reads as 0, so any positive version is fetched.
					if (UnityEngine.PlayerPrefs.GetInt (json.listCommonConfig [i].Parameter + "Version", 0) < json.listCommonConfig [i].Version) {
						GetConfig (json.listCommonConfig [i].Parameter + "Version", json.listCommonConfig [i].Version);
					}
				}
			}
		}), null);
	}

	public void GetConfig(string config, int version)
	{
		if (config == "ConfigBoardVersion") {
			GetConfigBoard (version);
		}
	}

	public void GetConfigBoard(int version)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["key"] = 12;

		GameRequest.Request("GetNewestConfigBoard", HttpMehod.POST, parameters, (request) => RespondChecker.Validate<ConfigVersionJSON>(request, (respondCode, json) => {
			if (respondCode == (int)ResponseCode.SUCCESS) {
				// save configBoard
				Singleton<ConfigManager>.instance.SaveConfigBoardFromJson(json.listMapRecordVersion);
				// The version is saved only after the board data, so a failed download leaves the
				// old version and is retried on the next start.
				UnityEngine.PlayerPrefs.SetInt ("ConfigBoardVersion", version);
			}
		}), null);
	}

	public void UpdateConfigLevelMapToServer(int id)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["key"] = 12;
		parameters["configString"] = JsonFx.Json.JsonWriter.Serialize(ConfigManager.configMap.GetConfigBoardRecordByID (id));

		GameRequest.Request("UpdateConfigBoard", HttpMehod.POST, parameters, (request) => RespondChecker.Validate<UpdateConfigBoardJson>(request, (respondCode, json) => {
			if (respondCode == (int)ResponseCode.SUCCESS) {
				// Storing the version the server returns keeps the next start from downloading the
				// board config just uploaded, unless the server reports a newer version.
				UnityEngine.PlayerPrefs.SetInt ("ConfigBoardVersion", json.configBoardVersion);
				DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam("Save config successfull!", null));
			}
		}), null);
	}

	public void GetConfigMapRecord(int id)
	{
		Dictionary<string, object> parameters = new Dictionary<string, object>();
		parameters["key"] = 12;
		parameters["id"] = id;

		GameRequest.Request("GetConfigMapRecord", HttpMehod.POST, parameters, (request) => RespondChecker.Validate<ConfigMapRecordJSON>(request, (respondCode, json) => {
			if (respondCode == (int)ResponseCode.SUCCESS) {
				UnityEngine.Debug.LogError (json.configMapRecord.configStringResult);
			}
		}), null);
	}

	public static void NetworkNotAvailable(URLRequest request) {
		UnityEngine.Debug.Log("[Network] Not Available...");
		DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam("[Network] Not Available...", null));
	}
	
	public static void NetworkWaiting() {
		UnityEngine.Debug.Log("[Network] Waiting...");
	}
	
	public static void NetworkComplete() {
		UnityEngine.Debug.Log("[Network] Complete!");
	}
	
	public static void NetworkFailed(URLRequest request) {
		UnityEngine.Debug.Log("[Network] Please enable network!");
		
		
		// Confirming the dialog resends the same request.
		DialogManager.Show(DialogIndex.BaseOK, new BasicOKDialogParam(request.errorMessage, () => {
			request.Send();
		}));
	}
}
