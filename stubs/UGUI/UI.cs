// Stand-in for Unity's uGUI (UnityEngine.UI) and the drag interfaces of UnityEngine.EventSystems:
// components that hold what the game sets and reads. Drawing, layout and input routing are not
// modelled; the drag handlers are called directly by whoever simulates input.
using UnityEngine.EventSystems;

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
	}

	public class PointerEventData
	{
	}

	public interface IBeginDragHandler
	{
		void OnBeginDrag (PointerEventData eventData);
	}

	public interface IDragHandler
	{
		void OnDrag (PointerEventData eventData);
	}

	public interface IEndDragHandler
	{
		void OnEndDrag (PointerEventData eventData);
	}
}

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public virtual Color color { get; set; } = Color.white;

		/// <summary>The object's RectTransform (a UI object is made with one).</summary>
		public RectTransform rectTransform {
			get { return transform as RectTransform; }
		}

		public virtual void SetNativeSize ()
		{
		}
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }

		/// <summary>Sizes the rect to the sprite's pixel size.</summary>
		public override void SetNativeSize ()
		{
			if (sprite != null)
				rectTransform.sizeDelta = new Vector2 (sprite.rect.width, sprite.rect.height);
		}
	}

	public class Text : Graphic
	{
		public string text { get; set; } = "";

		public int fontSize { get; set; } = 14;
	}

	public class Selectable : UIBehaviour
	{
		[SerializeField] private Image m_Image;

		public bool interactable { get; set; } = true;

		/// <summary>The target image; by default the Image on the same object, as the editor sets it.</summary>
		public Image image {
			get { return m_Image != null ? m_Image : GetComponent<Image> (); }
			set { m_Image = value; }
		}
	}

	public class Button : Selectable
	{
	}

	public class InputField : Selectable
	{
		public string text { get; set; } = "";
	}

	public class ScrollRect : UIBehaviour
	{
		public bool horizontal { get; set; } = true;

		public bool inertia { get; set; } = true;

		public float horizontalNormalizedPosition { get; set; }
	}
}
