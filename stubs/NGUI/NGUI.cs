// Stand-in for the NGUI plug-in (global namespace): widgets that hold their values, a grid that lays
// out its children, the UI camera holder, and a position tweener played on the engine's frames.
// Drawing, atlases and NGUI's own event system (OnClick by raycast) are not modelled.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
	public int width = 100;
	public int height = 100;
}

public class UILabel : UIWidget
{
	public string text = "";
	public int fontSize = 16;

	/// <summary>Sizes the widget to its text, taking a glyph as half the font size wide.</summary>
	public void AssumeNaturalSize ()
	{
		string[] lines = text.Split ('\n');
		int longest = 0;
		foreach (string line in lines)
			longest = Mathf.Max (longest, line.Length);
		width = Mathf.Max (1, Mathf.CeilToInt (longest * fontSize * 0.5f));
		height = lines.Length * fontSize;
	}
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UI2DSprite : UIWidget
{
	public Sprite sprite2D;

	/// <summary>Sizes the widget to the sprite's pixel size.</summary>
	public void MakePixelPerfect ()
	{
		if (sprite2D == null)
			return;
		width = Mathf.RoundToInt (sprite2D.rect.width);
		height = Mathf.RoundToInt (sprite2D.rect.height);
	}
}

public class UIButtonColor : MonoBehaviour
{
	public Color hover = Color.white;
}

public class UIButton : UIButtonColor
{
	[SerializeField] private string mNormalSprite = "";

	/// <summary>The sprite shown while the button is idle; it is put on the button's UISprite.</summary>
	public string normalSprite {
		get { return mNormalSprite; }
		set {
			mNormalSprite = value;
			UISprite sprite = GetComponent<UISprite> ();
			if (sprite != null)
				sprite.spriteName = value;
		}
	}
}

public class UIInput : MonoBehaviour
{
	public string value = "";
}

public class UIPanel : MonoBehaviour
{
	public Vector2 clipOffset;
}

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	/// <summary>Cells per row; 0 puts every child on one row.</summary>
	public int maxPerLine;

	/// <summary>Places the active children, in order, left to right then downwards from the grid's origin.</summary>
	public virtual void Reposition ()
	{
		int i = 0;
		foreach (Transform child in transform) {
			if (!child.gameObject.activeSelf)
				continue;
			int x = maxPerLine > 0 ? i % maxPerLine : i;
			int y = maxPerLine > 0 ? i / maxPerLine : 0;
			child.localPosition = new Vector3 (x * cellWidth, -y * cellHeight, child.localPosition.z);
			i++;
		}
	}
}

/// <summary>Sits on the scene's UI camera object; the statics give that scene's camera.</summary>
public class UICamera : MonoBehaviour
{
	public static Camera currentCamera;
	private static Camera main;

	static UICamera ()
	{
		Engine.SceneLoaded += scene => Find ();
	}

	public static Camera mainCamera {
		get {
			if (main == null)
				Find ();
			return main;
		}
	}

	void Awake ()
	{
		currentCamera = main = GetComponent<Camera> ();
	}

	private static void Find ()
	{
		UICamera ui = FindObjectOfType<UICamera> ();
		currentCamera = main = ui != null ? ui.GetComponent<Camera> () : null;
	}
}

/// <summary>Plays once from the start each time it is enabled, then disables itself.</summary>
public abstract class UITweener : MonoBehaviour
{
	public float duration = 1f;
	private float elapsed;

	void OnEnable ()
	{
		elapsed = 0f;
	}

	void Update ()
	{
		elapsed += Time.deltaTime;
		float factor = duration > 0f ? Mathf.Clamp01 (elapsed / duration) : 1f;
		OnUpdate (factor);
		if (factor >= 1f)
			enabled = false;
	}

	protected abstract void OnUpdate (float factor);
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	protected override void OnUpdate (float factor)
	{
		transform.localPosition = factor >= 1f ? to : Vector3.LerpUnclamped (from, to, factor);
	}
}
