// Stand-in for the PathologicalGames PoolManager plug-in: a SpawnPool component registers itself
// under its poolName when it wakes; Spawn reuses a despawned instance of the prefab or instantiates
// one under the pool, Despawn deactivates an instance and keeps it for reuse.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict ();
	}

	public class SpawnPoolsDict : Dictionary<string, SpawnPool>
	{
	}

	public class SpawnPool : MonoBehaviour
	{
		public string poolName = "";
		// Every instance the pool made, with its prefab; and those that are out now.
		private readonly List<KeyValuePair<Transform, Transform>> made = new List<KeyValuePair<Transform, Transform>> ();
		private readonly List<Transform> spawned = new List<Transform> ();

		void Awake ()
		{
			PoolManager.Pools [poolName] = this;
		}

		void OnDestroy ()
		{
			SpawnPool registered;
			if (PoolManager.Pools.TryGetValue (poolName, out registered) && ReferenceEquals (registered, this))
				PoolManager.Pools.Remove (poolName);
		}

		public Transform Spawn (Transform prefab)
		{
			Transform instance = null;
			foreach (KeyValuePair<Transform, Transform> pair in made)
				if (ReferenceEquals (pair.Value, prefab) && pair.Key != null && !spawned.Contains (pair.Key)) {
					instance = pair.Key;
					break;
				}
			if (instance == null) {
				instance = Instantiate (prefab);
				instance.SetParent (transform, false);
				made.Add (new KeyValuePair<Transform, Transform> (instance, prefab));
			}
			spawned.Add (instance);
			instance.gameObject.SetActive (true);
			return instance;
		}

		public void Despawn (Transform instance)
		{
			spawned.Remove (instance);
			instance.gameObject.SetActive (false);
		}

		public void DespawnAll ()
		{
			foreach (Transform instance in spawned.ToArray ())
				Despawn (instance);
		}
	}
}
