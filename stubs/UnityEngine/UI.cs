// Stand-in for Unity's UI (UnityEngine.UI): plain holders of the values and events the scripts use.
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	public class Graphic : UIBehaviour
	{
		public Color color = Color.white;
		public Material material = new Material { name = "Default UI Material" };
	}

	public class Image : Graphic
	{
		public Sprite sprite;
	}

	public class Text : Graphic
	{
		public string text = "";
		public int fontSize = 14;
		public TextAnchor alignment;
		public bool resizeTextForBestFit;
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class Toggle : Selectable
	{
		public bool isOn;
	}

	public class Slider : Selectable
	{
		/// <summary>
		/// Unlike Unity's Slider, which clamps value to its range and fires onValueChanged, this
		/// field stores any float.
		/// </summary>
		public float value;
	}

	public class Dropdown : Selectable
	{
		public int value;
	}

	public class Shadow : UIBehaviour
	{
		public Color effectColor = new Color(0, 0, 0, 0.5f);
	}
}
