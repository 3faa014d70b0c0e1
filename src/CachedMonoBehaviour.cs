/*
 * Base class that hides the inherited renderer and transform with properties that look the
 * component up once and reuse it afterwards.
 */
using UnityEngine;

public class CachedMonoBehaviour : MonoBehaviour
{
	private Renderer _cachedRenderer;
	public new Renderer renderer
	{
		get
		{
			// Unity's overloaded null check also counts a destroyed renderer as null, so the
			// lookup runs again in that case.
			if(_cachedRenderer == null){
				_cachedRenderer = GetComponent<Renderer>();
			}
			return _cachedRenderer;
		}
	}

	private Transform _cachedTransform;
	public new Transform transform
	{
		get
		{
			if(_cachedTransform == null){
				_cachedTransform = GetComponent<Transform>();
			}
			
			return _cachedTransform;
		}
	}
}
