// Stand-in for Unity's UI system (UnityEngine.UI), its events (UnityEngine.Events) and UIBehaviour (UnityEngine.EventSystems): state only, nothing is drawn.
using System.Collections.Generic;
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
	public delegate void UnityAction();

	// Listeners added at run time: nothing here invokes the event (the host calls the wired methods), so none is kept.
	public class UnityEvent {
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void Invoke() { foreach (UnityAction c in calls.ToArray()) c(); }
	}
}

namespace UnityEngine.EventSystems {
	public class UIBehaviour : MonoBehaviour { }
}

namespace UnityEngine.UI {
	public class Graphic : UIBehaviour {
		public Color color = Color.white;
		public RectTransform rectTransform => (RectTransform)transform;
	}

	public class Text : Graphic {
		[SerializeField] string m_Text = "";
		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
		public int fontSize = 14;
		public bool resizeTextForBestFit;
	}

	public class Image : Graphic {
		public Sprite sprite;
		public Sprite overrideSprite;
		public float fillAmount = 1;
	}

	public class Selectable : UIBehaviour {
		public bool interactable = true;
		public Image image => GetComponent<Image>();
	}

	public class Button : Selectable {
		[NonSerialized] public UnityEvent onClick = new UnityEvent();
	}

	public class Toggle : Selectable {
		[SerializeField] bool m_IsOn;
		public bool isOn { get => m_IsOn; set => m_IsOn = value; }
	}

	public class InputField : Selectable {
		[SerializeField] string m_Text = "";
		public string text { get => m_Text; set => m_Text = value ?? ""; }
	}

	public class ScrollRect : UIBehaviour { }
}
