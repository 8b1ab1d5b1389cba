// Stand-in for Unity's UI system (UnityEngine.UI), its events (UnityEngine.Events) and UIBehaviour (UnityEngine.EventSystems): state only, nothing is drawn.
using System;
using System.Collections.Generic;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.Events {
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	// Listeners added at run time; like Unity's, they are not copied by Instantiate.
	public class UnityEvent {
		readonly List<UnityAction> calls = new List<UnityAction>();
		public void AddListener(UnityAction call) => calls.Add(call);
		public void RemoveAllListeners() => calls.Clear();
		public void Invoke() {
			foreach (UnityAction c in calls.ToArray()) c();
		}
	}

	public class UnityEvent<T0> {
		readonly List<UnityAction<T0>> calls = new List<UnityAction<T0>>();
		public void AddListener(UnityAction<T0> call) => calls.Add(call);
		public void Invoke(T0 arg0) {
			foreach (UnityAction<T0> c in calls.ToArray()) c(arg0);
		}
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

	public class MaskableGraphic : Graphic { }

	public class Text : MaskableGraphic {
		[SerializeField] string m_Text = "";
		public virtual string text { get => m_Text; set => m_Text = value ?? ""; }
		public int fontSize = 14;
		public bool resizeTextForBestFit;
	}

	public class Image : MaskableGraphic {
		public Sprite sprite;
		public Sprite overrideSprite;
		public float fillAmount = 1;
	}

	public class Selectable : UIBehaviour {
		public bool interactable = true;
		public Image image => GetComponent<Image>();
	}

	public class Button : Selectable {
		public class ButtonClickedEvent : UnityEvent { }
		[NonSerialized] public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}

	public class Toggle : Selectable {
		public class ToggleEvent : UnityEvent<bool> { }
		[NonSerialized] public ToggleEvent onValueChanged = new ToggleEvent();
		[SerializeField] bool m_IsOn;
		public bool isOn {
			get => m_IsOn;
			set {
				if (m_IsOn == value) return;
				m_IsOn = value;
				onValueChanged.Invoke(value);
			}
		}
	}

	public class InputField : Selectable {
		[SerializeField] string m_Text = "";
		public string text { get => m_Text; set => m_Text = value ?? ""; }
	}

	public class ScrollRect : UIBehaviour { }
}
