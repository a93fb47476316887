/*
 * Shows a single on-screen event message, localizing "EventMessage." plus the event name and
 * fading a canvas group in and out with DOTween. Input comes from the injected EventMessage signal
 * and from ToolBroke. One current Message, a name and a type, decides what later events may do.
 * Start messages stay until a matching Finish. Timer and Status messages show for a fixed time and
 * are skipped while a Start is current, and Alert plays an animator trigger. Pause, screen-state
 * and language signals re-show, hide or re-localize the current message; Awake subscribes every
 * handler and Dispose, run on level unload, unsubscribes them.
 */
using UnityEngine;

namespace Survival.Views.EventsMessage {
	using System;
	using System.Collections;
	using UnityEngine.UI;
	using Zenject;
	using Windows;
	using Signals;
	using Acme.Gui.Signals;
	using Acme.Localization.Controllers;
	using DG.Tweening;
	using LoadLevelManager.Signals;
	using Acme.Localization.Signals;
	using global::Other.UISupport;
	using Save;
	using Things.Models;

	public class EventsMessageView : MonoBehaviour {
		public static EventsMessageView Instance;
		[SerializeField]
		private Text _text1;
		[SerializeField]
		private Text _text2;
		[SerializeField]
		private CanvasGroup _canvasGroup;

		[Inject] private LocalizationManager          _localizationManager;
		[Inject] private EventMessage                 _eventMessage;
		[Inject] private LocalizationSignal.OnLanguageChanged  _languageChanged;
		[Inject] private Consume                      _onConsume;
		[Inject] private Pause                        _onPause;
		[Inject] private UnloadLevel                  _unloadLevel;
		[Inject] private ScreenStateChange            _screenStateChange;
		
		private void Awake()
		{
			Instance = this;
			this._animator = base.GetComponent<Animator>();
			this._image = base.GetComponent<Image>();
			this._languageChanged.Listen(this.OnLanguage);
			this._unloadLevel.Listen(this.Dispose);
			this._currentMessage = new Message();
			this._screenStateChange.Listen(new Action<ScreenState>(this.OnScreenStateChange));
			_eventMessage.Listen(OnEvent);
			_onPause.Listen(this.OnPause);
		}

		private void Dispose()
		{
			this.Hide();
			this._languageChanged.Unlisten(this.OnLanguage);
			this._unloadLevel.Unlisten(this.Dispose);
			this._eventMessage.Unlisten(OnEvent);
			this._onPause.Unlisten(this.OnPause);
			this._screenStateChange.Unlisten(new Action<ScreenState>(this.OnScreenStateChange));
		}

		/// <summary>
		/// Re-localizes the current message into both text fields, only while the object is active
		/// and a name is set; null references are logged instead of thrown.
		/// </summary>
		private void OnLanguage()
		{
			try
			{
				if (this.gameObject && this.gameObject.activeInHierarchy)
				{
					if (this._currentMessage == null)
					{
						Debug.LogErrorFormat("[{0}] _currentMessage == null", new object[] { base.GetType() });
					}
					else if (this._currentMessage.Name != string.Empty)
					{
						string uid = "EventMessage." + this._currentMessage.Name;
						this._text1.text = this._localizationManager.Get(uid);
						this._text2.text = this._localizationManager.Get(uid);
					}
				}
			}
			catch (NullReferenceException ex)
			{
				Debug.LogErrorFormat("[{0}] OnLanguage| {1}", new object[] { base.GetType(), ex.Message });
			}
		}
		
		/// <summary>
		/// Leaving the viewport hides everything; returning re-shows a Start message but hides a
		/// Timer or Status one, so timed messages are not resumed.
		/// </summary>
		private void OnScreenStateChange(ScreenState screenState)
		{
			this._currentScreenState = screenState;
			if (this._currentScreenState == ScreenState.Viewport)
			{
				if (this._currentMessage.Type == EventMessageType.Start)
				{
					this.Show();
				}
				if ((this._currentMessage.Type == EventMessageType.Timer || this._currentMessage.Type == EventMessageType.Status))
				{
					this.Hide();
				}
			}
			else
			{
				this.Hide();
			}
		}

		/// <summary>
		/// The flag is stored before Show is called because Show refuses to run while paused;
		/// unpausing brings back only a Start message.
		/// </summary>
		private void OnPause(bool cond)
		{
			this._isPause = cond;
			if (cond)
			{
				this.Hide();
			}
			else
			{
				if (this._currentMessage.Type == EventMessageType.Start)
				{
					this.Show();
				}
			}
		}

		private void ClearMessage()
		{
			this._currentMessage.Name = string.Empty;
			this._currentMessage.Type = EventMessageType.None;
		}

		private void SetMessage(string name, EventMessageType type)
		{
			this._currentMessage.Name = name;
			this._currentMessage.Type = type;
		}

		/// <summary>
		/// The stored item is read once by the Timer branch, whose localized text gets the item's
		/// localized name in place of {0}, and is then cleared.
		/// </summary>
		public void ToolBroke(Item item)
		{
			this._item = item;
			this.OnEvent("ToolBrokes", EventMessageType.Timer);
		}

		/// <summary>
		/// Sandbox mode suppresses all messages, and a localized value of "-" marks an event that
		/// should not be shown.
		/// </summary>
		private void OnEvent(string message, EventMessageType type)
		{
			if (SaveGameManager.SandboxEnabled)
			{
				return;
			}
			string text = "EventMessage." + message;
			text = this._localizationManager.Get(text);
			if (text == "-")
			{
				return;
			}
			this._text1.transform.localPosition = Vector3.zero;
			EventMessageType eventMessageType = type;
			switch (eventMessageType)
			{
			default:
				break;
			case EventMessageType.Start:
				{
					this.SetMessage(message, type);
					text = "EventMessage." + this._currentMessage.Name;
					this.SetText1(this._localizationManager.Get(text));
					if (this._currentScreenState == ScreenState.Viewport)
					{
						this.Show();
					}
					break;
				}
			case EventMessageType.Finish:
				{
					// A Finish hides only when it names the current message, so finishing a
					// different event leaves the shown one alone.
					if (this._currentMessage.Name == message)
					{
						this.Hide();
						this.ClearMessage();
					}
					break;
				}
			case EventMessageType.Timer:
				{
					// Timer and Status messages yield to a current Start message and are dropped,
					// not queued.
					if (this._currentMessage.Type != EventMessageType.Start)
					{
						this.SetMessage(message, type);
						text = "EventMessage." + this._currentMessage.Name;
						text = this._localizationManager.Get(text);
						if (this._item != null)
						{
							string @string = this._localizationManager.Get(this._item.Uid.Uid, "Name", false);
							text = string.Format(text, @string);
							this._item = null;
						}
						this.SetText1(text);
						// Off the viewport the message is recorded but never shown, and its name
						// is not cleared.
						if (this._currentScreenState == ScreenState.Viewport)
						{
							this.Show(this._duration, delegate
							{
								this._currentMessage.Name = string.Empty;
							});
						}
					}
					break;
				}
			case EventMessageType.Status:
				{
					if (this._currentMessage.Type != EventMessageType.Start)
					{
						this.SetMessage(message, type);
						// The name must contain a dot: the part before the first dot is the
						// localization key and the second part is appended as is, so "Hunger.75"
						// becomes Get("EventMessage.Hunger") + "75"; a third part is dropped.
						text = "EventMessage." + this._currentMessage.Name.Split(new char[] { '.' })[0];
						text = this._localizationManager.Get(text) + this._currentMessage.Name.Split(new char[] { '.' })[1];
						this._animator.SetTrigger("Appear");
						// In the viewport the text goes to the first field with its background
						// image, otherwise to the second field without it.
						if (this._currentScreenState == ScreenState.Viewport)
						{
							this.SetText1(text);
						}
						else
						{
							this.SetText2(text);
						}
						this.Show(this._duration, delegate
						{
							this._currentMessage.Name = string.Empty;
						});
						break;
					}
					break;
				}
			case EventMessageType.Alert:
				{
					this.SetMessage(message, type);
					text = this._localizationManager.Get("EventMessage." + this._currentMessage.Name);
					this.SetText1(text);
					// Alert sets alpha instantly instead of fading, and its coroutine clears the
					// name after 3.5 seconds.
					this._canvasGroup.alpha = 1f;
					this._animator.SetTrigger("Alert");
					base.StartCoroutine(this.CoroutineAlert(3.5f));
					break;
				}
			}
		}

		private void SetText1(string text)
		{
			this._text2.enabled = false;
			this._text1.enabled = true;
			this._text1.text = text;
			this._text1.color = Color.white;
			this._image.enabled = true;
		}

		private void SetText2(string text)
		{
			this._text1.enabled = false;
			this._text2.enabled = true;
			this._text2.text = text;
			this._image.enabled = false;
		}

		/// <summary>
		/// Kill(true) completes a running fade-in before a new one starts; the 0.5-second fade sets
		/// _visible only when it finishes.
		/// </summary>
		private bool Show()
		{
			if (this._isPause)
			{
				return false;
			}
			if (this._show != null)
			{
				this._show.Kill(true);
			}
			this._show = this._canvasGroup.DoAlpha(1f, 0.5f).OnComplete(delegate
			{
				this._visible = true;
			});
			
			return true;
		}

		/// <summary>
		/// Stopping all coroutines cancels an earlier timed message or alert, whose onHide then
		/// never runs, so only one timer is active.
		/// </summary>
		private void Show(float duration, Action onHide)
		{
			base.StopAllCoroutines();
			base.StartCoroutine(this.Coroutine(duration, onHide));
		}

		/// <summary>
		/// After the duration the message fades out and onHide clears the name, so later Timer and
		/// Status events treat the slot as free.
		/// </summary>
		private IEnumerator Coroutine(float duration, Action onHide)
		{
			this.Show();
			yield return new WaitForSeconds(duration);
			this.Hide();
			onHide();
			yield break;
		}

		private IEnumerator CoroutineAlert(float duration)
		{
			this._visible = true;
			yield return new WaitForSeconds(duration);
			this._visible = false;
			this._currentMessage.Name = string.Empty;
			yield break;
		}

		/// <summary>
		/// Unlike Show this ignores the pause flag, so hiding always works.
		/// </summary>
		private bool Hide()
		{
			if (this._hide != null)
			{
				this._hide.Kill(true);
			}
			this._hide = this._canvasGroup.DoAlpha(0f, 0.5f).OnComplete(delegate
			{
				this._visible = false;
			});
			return true;
		}
		
		/// <summary>
		/// Seconds that a Timer or Status message stays on screen.
		/// </summary>
		private float _duration = 8f;
		
		/// <summary>
		/// An empty name with type None means no message is current.
		/// </summary>
		private class Message
		{
			public Message()
			{
				this.Name = string.Empty;
				this.Type = EventMessageType.None;
			}
			
			public string Name;
			
			public EventMessageType Type;
		}

		private Message _currentMessage;

		private ScreenState _currentScreenState;

		private Animator _animator;

		private Image _image;

		private bool _visible;

		private Tweener _hide;

		private Tweener _show;

		private bool _isPause;

		private Item _item;
	}
}
