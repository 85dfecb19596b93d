// Stand-in for Unity's UI (UnityEngine.UI), events (UnityEngine.Events) and event system
// (UnityEngine.EventSystems): texts, images, buttons, toggles with groups, input fields, and clicks
// through ExecuteEvents as a touch gives them.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction ();
	public delegate void UnityAction<T> (T arg);

	public class UnityEvent
	{
		readonly List<UnityAction> aListener = new List<UnityAction> ();

		public void AddListener (UnityAction f)
		{
			aListener.Add (f);
		}

		public void Invoke ()
		{
			foreach (UnityAction f in aListener.ToList ()) {
				f ();
			}
		}
	}

	public class UnityEvent<T>
	{
		readonly List<UnityAction<T>> aListener = new List<UnityAction<T>> ();

		public void AddListener (UnityAction<T> f)
		{
			aListener.Add (f);
		}

		public void Invoke (T arg)
		{
			foreach (UnityAction<T> f in aListener.ToList ()) {
				f (arg);
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public interface IEventSystemHandler
	{
	}

	public interface IPointerClickHandler : IEventSystemHandler
	{
		void OnPointerClick (PointerEventData eventData);
	}

	public class EventSystem : MonoBehaviour
	{
		public static EventSystem current { get; set; }
	}

	public class BaseEventData
	{
		public BaseEventData (EventSystem eventSystem)
		{
		}
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData (EventSystem eventSystem) : base (eventSystem)
		{
		}
	}

	public static class ExecuteEvents
	{
		public delegate void EventFunction<T> (T handler, BaseEventData eventData);

		public static EventFunction<IPointerClickHandler> pointerClickHandler {
			get { return (h, d) => h.OnPointerClick ((PointerEventData)d); }
		}

		// Sends the event to each handler on the object; true when one took it
		public static bool Execute<T> (GameObject go, BaseEventData eventData, EventFunction<T> f) where T : IEventSystemHandler
		{
			T[] aHandler = go.GetComponents<T> ();
			foreach (T h in aHandler) {
				Engine.Catch (() => f (h, eventData));
			}
			return aHandler.Length > 0;
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour
	{
		public Color color { get; set; } = Color.white;
	}

	public class Text : Graphic
	{
		public string text { get; set; } = string.Empty;
	}

	public class Image : Graphic
	{
		public Sprite sprite { get; set; }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable { get; set; } = true;

		// active, enabled and interactable, under no CanvasGroup that takes interaction away, as a touch needs
		public bool IsInteractable ()
		{
			// Unlike Unity, where a CanvasGroup with ignoreParentGroups stops the walk upward,
			// this stub checks every ancestor's CanvasGroup. It also requires the object to be
			// active and enabled, which Unity's IsInteractable does not check.
			for (Transform t = transform; t != null; t = t.parent) {
				CanvasGroup o = t.GetComponent<CanvasGroup> ();
				if (o != null && o.enabled && !o.interactable) {
					return false;
				}
			}
			return gameObject.activeInHierarchy && enabled && interactable;
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		public UnityEvent onClick { get; } = new UnityEvent ();

		public void OnPointerClick (PointerEventData eventData)
		{
			if (IsInteractable ()) {
				onClick.Invoke ();
			}
		}
	}

	public class ToggleGroup : MonoBehaviour
	{
		internal readonly List<Toggle> aToggle = new List<Toggle> ();
	}

	public class Toggle : Selectable, IPointerClickHandler
	{
		bool bOn;
		ToggleGroup oGroup;

		public UnityEvent<bool> onValueChanged { get; } = new UnityEvent<bool> ();

		public ToggleGroup group {
			get { return oGroup; }
			set {
				if (oGroup != null) {
					oGroup.aToggle.Remove (this);
				}
				oGroup = value;
				if (oGroup != null) {
					oGroup.aToggle.Add (this);
				}
			}
		}

		public bool isOn {
			get { return bOn; }
			set {
				if (bOn == value) {
					return;
				}
				bOn = value;
				if (bOn && oGroup != null) {
					foreach (Toggle o in oGroup.aToggle.Where (o => o != this)) {
						o.isOn = false;
					}
				}
				onValueChanged.Invoke (bOn);
			}
		}

		public void OnPointerClick (PointerEventData eventData)
		{
			if (!IsInteractable ()) {
				return;
			}
			if (bOn && oGroup != null) {
				return;
			}
			isOn = !isOn;
		}
	}

	public class InputField : Selectable
	{
		/// <summary>
		/// The stub stores text exactly as given. Unity's InputField also cuts it to characterLimit
		/// and raises onValueChanged.
		/// </summary>
		public string text { get; set; } = string.Empty;
	}
}
