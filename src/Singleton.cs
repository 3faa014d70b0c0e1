/// <summary>
/// A plain (non-MonoBehaviour) singleton, created the first time it is asked for.
/// </summary>
public class Singleton<T> where T : class, new()
{
	private static T _instance;

	public static T instance
	{
		get
		{
			if (_instance == null)
			{
				_instance = new T();
			}
			return _instance;
		}
	}
}
