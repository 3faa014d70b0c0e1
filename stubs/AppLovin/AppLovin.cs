// Stand-in for the AppLovin Unity plug-in's static AppLovin class: the key and the start-up call
// are accepted, and nothing more happens (no AppLovin ads are shown).
public static class AppLovin
{
	public static void SetSdkKey (string sdkKey)
	{
	}

	public static void InitializeSdk ()
	{
	}
}
