using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DraviBex.UI {
	/// <summary>
	/// Shows and hides the game's screens by type. A screen is made the first time it is asked for:
	/// from the prefab registered under the type's name in Resources, or else as a new object named
	/// after the type carrying that component. Screens live under Canvas, the rest under PopUpCanvas.
	/// Screens replace one another and keep a history for GoBack; dialogs, overlays, tooltips and
	/// backgrounds stack on their own layers.
	/// </summary>
	public class Gui : MonoBehaviour {
		/// <summary>
		/// Seconds of the fade a screen with a CanvasGroup gets when shown or hidden with animation.
		/// </summary>
		private const float FadeDuration = 0.2f;

		[SerializeField]
		private Canvas _canvas;
		[SerializeField]
		private Canvas _popUpCanvas;

		private readonly Dictionary<Type, MonoBehaviour> _instances = new Dictionary<Type, MonoBehaviour>();
		private readonly Dictionary<MonoBehaviour, GuiScreenType> _kinds = new Dictionary<MonoBehaviour, GuiScreenType>();
		private readonly Dictionary<MonoBehaviour, Tweener> _fades = new Dictionary<MonoBehaviour, Tweener>();

		/// <summary>
		/// The screens in the order they were opened; only the last one is visible.
		/// </summary>
		private readonly List<MonoBehaviour> _screens = new List<MonoBehaviour>();
		private readonly List<MonoBehaviour> _dialogs = new List<MonoBehaviour>();
		private readonly List<MonoBehaviour> _overlays = new List<MonoBehaviour>();
		private readonly List<MonoBehaviour> _tooltips = new List<MonoBehaviour>();
		private readonly List<MonoBehaviour> _backgrounds = new List<MonoBehaviour>();

		private MonoBehaviour _loadingScreen;

		/// <summary>
		/// Raised when the top screen or dialog changes: the one that was on top (or was hidden) and
		/// the one on top now. Either may be null.
		/// </summary>
		public event Action<Component, Component> OnChangeScreen;

		public Canvas Canvas {
			get { return _canvas; }
		}

		public Canvas PopUpCanvas {
			get { return _popUpCanvas; }
		}

		public Component TopScreen {
			get { return Top(_screens); }
		}

		public Component TopDialog {
			get { return Top(_dialogs); }
		}

		public Component TopOverlay {
			get { return Top(_overlays); }
		}

		public bool AnyVisibleDialog {
			get { return Top(_dialogs) != null; }
		}

		/// <summary>
		/// True while the loading screen shown through ShowLoading is up.
		/// </summary>
		public bool IsLoading {
			get { return _loadingScreen != null && _kinds.ContainsKey(_loadingScreen) && IsVisible(_loadingScreen); }
		}

		/// <summary>
		/// The visible screens from the bottom up: backgrounds, the top screen, dialogs, overlays and
		/// tooltips, each layer in the order it was shown.
		/// </summary>
		public IEnumerable<Component> VisibleScreens {
			get {
				var visible = new List<Component>();
				AddAlive(visible, _backgrounds);
				var top = TopScreen;
				if (top != null) {
					visible.Add(top);
				}
				AddAlive(visible, _dialogs);
				AddAlive(visible, _overlays);
				AddAlive(visible, _tooltips);
				return visible;
			}
		}

		private void Awake() {
			// Each canvas takes its input through a raycaster, which the HUD switches on and off.
			if (_canvas.GetComponent<GraphicRaycaster>() == null) {
				_canvas.gameObject.AddComponent<GraphicRaycaster>();
			}
			if (_popUpCanvas.GetComponent<GraphicRaycaster>() == null) {
				_popUpCanvas.gameObject.AddComponent<GraphicRaycaster>();
			}
		}

		/// <summary>
		/// Shows the screen of type T on the given layer and returns it. With animate, a screen that
		/// has a CanvasGroup fades in (and a screen it replaces fades out); without it the change is
		/// immediate, for screens that play their own animation.
		/// </summary>
		public T Show<T>(GuiScreenType type = GuiScreenType.Screen, bool animate = true) where T : MonoBehaviour {
			var screen = Get<T>();
			if (screen == null) {
				screen = Create<T>(type);
			}
			ShowInstance(screen, type, animate);
			return screen;
		}

		/// <summary>
		/// Shows T as an overlay without animation and keeps it as the loading screen: IsLoading is
		/// true until it is hidden or closed.
		/// </summary>
		public T ShowLoading<T>() where T : MonoBehaviour {
			var screen = Show<T>(GuiScreenType.Overlay, false);
			_loadingScreen = screen;
			return screen;
		}

		/// <summary>
		/// The screen of type T made so far, visible or not; null if none was made.
		/// </summary>
		public T Get<T>() where T : MonoBehaviour {
			MonoBehaviour screen;
			if (!_instances.TryGetValue(typeof(T), out screen)) {
				return null;
			}
			if (screen == null) {
				// Destroyed by someone else: forget it.
				Forget(screen);
				return null;
			}
			return (T) screen;
		}

		public void Hide<T>(bool animate = true) where T : MonoBehaviour {
			var screen = Get<T>();
			if (screen != null) {
				HideInstance(screen, animate, false);
			}
		}

		/// <summary>
		/// Hides the screen on that object; it is kept and shown again by the next Show. Hiding the top
		/// screen brings back the one opened before it.
		/// </summary>
		public void Hide(GameObject screenObject, bool animate = true) {
			var screen = Find(screenObject);
			if (screen == null) {
				if (screenObject != null) {
					screenObject.SetActive(false);
				}
				return;
			}
			HideInstance(screen, animate, false);
		}

		public void Close<T>() where T : MonoBehaviour {
			var screen = Get<T>();
			if (screen != null) {
				HideInstance(screen, false, true);
			}
		}

		/// <summary>
		/// Hides the screen on that object and destroys it; the next Show makes a new one.
		/// </summary>
		public void Close(GameObject screenObject) {
			var screen = Find(screenObject);
			if (screen == null) {
				if (screenObject != null) {
					Destroy(screenObject);
				}
				return;
			}
			HideInstance(screen, false, true);
		}

		/// <summary>
		/// Hides the top screen and shows the one opened before it. Does nothing when there is no
		/// earlier screen.
		/// </summary>
		public void GoBack() {
			if (_screens.Count < 2) {
				return;
			}
			HideInstance(_screens[_screens.Count - 1], true, false);
		}

		private T Create<T>(GuiScreenType type) where T : MonoBehaviour {
			var screenName = typeof(T).Name;
			var parent = ParentFor(type);
			var prefab = Resources.Load<GameObject>(screenName);
			T screen;
			if (prefab != null) {
				var screenObject = Instantiate(prefab, parent, false);
				screenObject.name = screenName;
				screen = screenObject.GetComponent<T>();
				if (screen == null) {
					screen = screenObject.AddComponent<T>();
				}
			}
			else {
				var screenObject = new GameObject(screenName);
				screenObject.transform.SetParent(parent, false);
				screen = screenObject.AddComponent<T>();
			}
			_instances[typeof(T)] = screen;
			return screen;
		}

		private void ShowInstance(MonoBehaviour screen, GuiScreenType type, bool animate) {
			var before = Current();
			var wasVisible = IsVisible(screen);
			var oldTopScreen = Top(_screens);
			Remove(screen);
			_kinds[screen] = type;

			var parent = ParentFor(type);
			if (screen.transform.parent != parent) {
				screen.transform.SetParent(parent, false);
			}

			if (type == GuiScreenType.Screen) {
				_screens.Add(screen);
				if (oldTopScreen != null && oldTopScreen != screen) {
					Deactivate((MonoBehaviour) oldTopScreen, animate, false);
				}
			}
			else {
				ListFor(type).Add(screen);
			}

			// The top screen moved to another layer: the screen opened before it comes back.
			MonoBehaviour revealed = null;
			if (oldTopScreen == screen && type != GuiScreenType.Screen) {
				revealed = (MonoBehaviour) Top(_screens);
				if (revealed != null) {
					Activate(revealed, animate);
				}
			}

			if (type == GuiScreenType.Background) {
				screen.transform.SetAsFirstSibling();
			}
			else {
				screen.transform.SetAsLastSibling();
			}
			Activate(screen, animate && !wasVisible);

			if ((type == GuiScreenType.Screen || type == GuiScreenType.Dialog) && before != screen) {
				RaiseChange(before, screen);
			}
			// Told last, so that a screen opening another one as it appears leaves that one on top.
			if (revealed != null) {
				Notify(revealed, ScreenEvent.WillAppear);
			}
			if (!wasVisible) {
				Notify(screen, ScreenEvent.WillAppear);
			}
		}

		private void HideInstance(MonoBehaviour screen, bool animate, bool destroy) {
			GuiScreenType type;
			var tracked = _kinds.TryGetValue(screen, out type);
			var visible = tracked && IsVisible(screen);
			var wasTopScreen = tracked && type == GuiScreenType.Screen && screen == Top(_screens);

			Remove(screen);
			if (destroy) {
				Forget(screen);
			}

			if (visible) {
				Deactivate(screen, animate, destroy);
			}
			else if (destroy) {
				CancelFade(screen);
				Destroy(screen.gameObject);
			}
			else if (screen.gameObject.activeSelf && !_fades.ContainsKey(screen)) {
				screen.gameObject.SetActive(false);
			}

			MonoBehaviour revealed = null;
			if (wasTopScreen) {
				revealed = (MonoBehaviour) Top(_screens);
				if (revealed != null) {
					Activate(revealed, animate);
				}
			}

			if (visible && (type == GuiScreenType.Screen || type == GuiScreenType.Dialog)) {
				RaiseChange(screen, Current());
			}
			if (revealed != null) {
				Notify(revealed, ScreenEvent.WillAppear);
			}
		}

		/// <summary>
		/// Switches the screen on, fading it in when asked and it has a CanvasGroup.
		/// </summary>
		private void Activate(MonoBehaviour screen, bool fadeIn) {
			CancelFade(screen);
			screen.gameObject.SetActive(true);
			var canvasGroup = screen.GetComponent<CanvasGroup>();
			if (canvasGroup == null) {
				return;
			}
			if (fadeIn) {
				canvasGroup.alpha = 0f;
				_fades[screen] = DOTween.To(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 1f, FadeDuration)
					.OnComplete(() => _fades.Remove(screen));
			}
			else {
				canvasGroup.alpha = 1f;
			}
		}

		/// <summary>
		/// Switches the screen off (after its fade, if it has one) and tells it so; destroys it too
		/// when it is being closed.
		/// </summary>
		private void Deactivate(MonoBehaviour screen, bool animate, bool destroy) {
			CancelFade(screen);
			var canvasGroup = screen.GetComponent<CanvasGroup>();
			if (animate && canvasGroup != null && screen.gameObject.activeInHierarchy) {
				_fades[screen] = DOTween.To(() => canvasGroup.alpha, x => canvasGroup.alpha = x, 0f, FadeDuration)
					.OnComplete(() => {
						_fades.Remove(screen);
						SwitchOff(screen, destroy);
					});
				return;
			}
			SwitchOff(screen, destroy);
		}

		private void SwitchOff(MonoBehaviour screen, bool destroy) {
			if (screen == null) {
				return;
			}
			screen.gameObject.SetActive(false);
			Notify(screen, ScreenEvent.DidDisappear);
			if (destroy) {
				Destroy(screen.gameObject);
			}
		}

		private void CancelFade(MonoBehaviour screen) {
			Tweener fade;
			if (_fades.TryGetValue(screen, out fade)) {
				_fades.Remove(screen);
				fade.Kill();
			}
		}

		private static void Notify(MonoBehaviour screen, ScreenEvent evt) {
			var listener = screen as IScreen;
			if (listener != null) {
				listener.OnScreenEvent(evt);
			}
		}

		private void RaiseChange(Component from, Component to) {
			if (OnChangeScreen != null) {
				OnChangeScreen(from, to);
			}
		}

		/// <summary>
		/// The top dialog, or the top screen when no dialog is open.
		/// </summary>
		private Component Current() {
			var dialog = Top(_dialogs);
			return dialog != null ? dialog : Top(_screens);
		}

		private bool IsVisible(MonoBehaviour screen) {
			GuiScreenType type;
			if (!_kinds.TryGetValue(screen, out type)) {
				return false;
			}
			if (type == GuiScreenType.Screen) {
				return screen == Top(_screens);
			}
			return ListFor(type).Contains(screen);
		}

		private MonoBehaviour Find(GameObject screenObject) {
			if (screenObject == null) {
				return null;
			}
			foreach (var screen in _kinds.Keys) {
				if (screen != null && screen.gameObject == screenObject) {
					return screen;
				}
			}
			foreach (var screen in _instances.Values) {
				if (screen != null && screen.gameObject == screenObject) {
					return screen;
				}
			}
			return null;
		}

		private void Remove(MonoBehaviour screen) {
			// By reference: a destroyed screen compares equal to every other destroyed one.
			_screens.RemoveAll(s => ReferenceEquals(s, screen));
			_dialogs.RemoveAll(s => ReferenceEquals(s, screen));
			_overlays.RemoveAll(s => ReferenceEquals(s, screen));
			_tooltips.RemoveAll(s => ReferenceEquals(s, screen));
			_backgrounds.RemoveAll(s => ReferenceEquals(s, screen));
		}

		private void Forget(MonoBehaviour screen) {
			Remove(screen);
			_kinds.Remove(screen);
			if (_loadingScreen == screen) {
				_loadingScreen = null;
			}
			Type key = null;
			foreach (var pair in _instances) {
				if (ReferenceEquals(pair.Value, screen)) {
					key = pair.Key;
				}
			}
			if (key != null) {
				_instances.Remove(key);
			}
		}

		private List<MonoBehaviour> ListFor(GuiScreenType type) {
			switch (type) {
				case GuiScreenType.Screen:
					return _screens;
				case GuiScreenType.Dialog:
					return _dialogs;
				case GuiScreenType.Overlay:
					return _overlays;
				case GuiScreenType.Tooltip:
					return _tooltips;
				default:
					return _backgrounds;
			}
		}

		private Transform ParentFor(GuiScreenType type) {
			return type == GuiScreenType.Screen || type == GuiScreenType.Background ? _canvas.transform : _popUpCanvas.transform;
		}

		/// <summary>
		/// The last screen of the list that still exists; destroyed ones are dropped on the way.
		/// </summary>
		private Component Top(List<MonoBehaviour> screens) {
			while (screens.Count > 0) {
				var top = screens[screens.Count - 1];
				if (top != null) {
					return top;
				}
				Forget(top);
			}
			return null;
		}

		private static void AddAlive(List<Component> visible, List<MonoBehaviour> screens) {
			for (int i = 0; i < screens.Count; i++) {
				if (screens[i] != null) {
					visible.Add(screens[i]);
				}
			}
		}
	}
}
