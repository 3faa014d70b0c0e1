using UnityEngine;

/// <summary>
/// What the host sets before the game runs: where the services' hosts lead, the sign-in
/// stand-in's settings, the scenes and the prefabs.
/// </summary>
public static class Host
{
	/// <summary>The hosts that the code's service addresses name (GameConfig, DataManager.Awake,
	/// GameRequest, ServiceConfig); with a server set, their requests go there.</summary>
	public static readonly string[] ServiceHosts = { "gameservices.example", "services.example", "api.example", "ads-service.example" };

	public static void Setup(string server, string facebookSettings)
	{
		WWW.ServerAddress = server;
		WWW.ServiceHosts.Clear();
		WWW.ServiceHosts.AddRange(ServiceHosts);
		Facebook.Unity.FB.SettingsFile = facebookSettings ?? System.IO.Path.Combine(System.AppDomain.CurrentDomain.BaseDirectory, "facebook.json");
		Engine.RegisterScene("Home", HomeScene.Build);
		Engine.RegisterScene("Play", PlayScene.Build);
		Engine.RegisterScene("TestGenerateSudoku", TestScene.Build);
		Engine.BeginLoad();
		Interface.Prefabs();
		PlayScene.Prefabs();
		Engine.EndLoad();
	}
}
