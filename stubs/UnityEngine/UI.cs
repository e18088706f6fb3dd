// Stand-in for the Unity engine: the UI components that the scripts use, and the namespace
// UnityEngine.EventSystems that PromoGames imports.
using System;
using System.Collections.Generic;

namespace UnityEngine.UI {
	public class Graphic : Behaviour {
		public Color color = Color.white;
	}

	public class Image : Graphic {
		public enum Type { Simple, Sliced, Tiled, Filled }
		public Type type;
		public Sprite sprite;
		public float fillAmount = 1;
		public bool preserveAspect;
	}

	public class Text : Graphic {
		public string text = "";
		public Font font;
		public TextAnchor alignment;
		public bool resizeTextForBestFit;
		public int resizeTextMaxSize;
	}

	public class Outline : Behaviour { }

	public class Selectable : Behaviour {
		public bool interactable = true;
		public Graphic targetGraphic;
	}

	public class Button : Selectable {
		public class ButtonClickedEvent {
			List<Action> listeners = new List<Action>();
			public void AddListener(Action call) { listeners.Add(call); }
			public void RemoveAllListeners() { listeners.Clear(); }
			public void Invoke() { foreach (var call in listeners.ToArray()) call(); }
		}
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	/// <summary>
	/// Does no layout here, so children keep the positions set on them, unlike Unity, where this
	/// group lines them up in a row with this spacing.
	/// </summary>
	public class HorizontalLayoutGroup : Behaviour {
		public float spacing;
	}

	public class VerticalLayoutGroup : Behaviour { }
}

namespace UnityEngine.EventSystems {
	public class EventSystem : MonoBehaviour { }
}
