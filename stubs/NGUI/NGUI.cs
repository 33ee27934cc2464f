// Stand-in for the NGUI 3 user-interface library: the widgets, tweens and event listener the game
// calls, with NGUI's behaviour and the project's own additions (PlayForward(bool), PlayReverse(bool),
// PlayFromBegin(bool), UIEventListener.RegisterDynamicBtn, SetButtonEffect, ClearPressAndClick).
// Nothing is drawn. Compiled into the game's assembly, as NGUI's sources sit beside the game's in
// Unity. See README.md.
using System.Collections.Generic;
using UnityEngine;

public class EventDelegate
{
	public delegate void Callback();

	Callback callback;

	public EventDelegate(Callback call) { callback = call; }

	public void Execute() { if (callback != null) callback(); }

	public static void Execute(List<EventDelegate> list)
	{
		if (list == null) return;
		foreach (EventDelegate d in list.ToArray()) d.Execute();
	}
}

public abstract class UIRect : MonoBehaviour
{
	public class AnchorPoint
	{
		public Transform target;
		public int absolute;
	}

	public AnchorPoint leftAnchor = new AnchorPoint();
	public AnchorPoint rightAnchor = new AnchorPoint();

	public abstract float alpha { get; set; }
}

public class UIWidget : UIRect
{
	public Color color = Color.white;
	public int width = 100;
	public int height = 100;

	public override float alpha { get { return color.a; } set { color.a = Mathf.Clamp01(value); } }

	public virtual void MakePixelPerfect() { }
}

public class UISprite : UIWidget
{
	float fill = 1f;

	public string spriteName;
	public float fillAmount { get { return fill; } set { fill = Mathf.Clamp01(value); } }
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UITexture : UIWidget
{
	public Texture mainTexture;
}

public class UISlider : UIWidget
{
	float current;

	public float value { get { return current; } set { current = Mathf.Clamp01(value); } }
}

public class UIRoot : MonoBehaviour
{
	/// <summary>The enabled roots, in the order they were enabled.</summary>
	public static List<UIRoot> list = new List<UIRoot>();

	public int manualHeight = 800;

	public int activeHeight { get { return manualHeight; } }

	void OnEnable() { list.Add(this); }
	void OnDisable() { list.Remove(this); }
}

/// <summary>
/// A tween runs while enabled, on unscaled time (NGUI's ignoreTimeScale), from tweenFactor 0 to 1
/// forward or 1 to 0 in reverse; at the end it stops, disables itself and runs onFinished.
/// </summary>
public abstract class UITweener : MonoBehaviour
{
	float factor;
	float sign = 1f;

	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public float duration = 1f;
	public bool ignoreTimeScale = true;

	public AnimationOrTween.Direction direction
	{
		get { return sign < 0f ? AnimationOrTween.Direction.Reverse : AnimationOrTween.Direction.Forward; }
	}

	public float tweenFactor { get { return factor; } set { factor = Mathf.Clamp01(value); } }

	protected abstract void OnUpdate(float factor);

	void Update()
	{
		float delta = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		factor += (duration > 0f ? delta / duration : 1f) * sign;
		bool finished = factor >= 1f && sign > 0f || factor <= 0f && sign < 0f;
		factor = Mathf.Clamp01(factor);
		OnUpdate(factor);
		if (finished)
		{
			enabled = false;
			EventDelegate.Execute(onFinished);
		}
	}

	public void Play(bool forward)
	{
		sign = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward() { Play(true); }
	public void PlayReverse() { Play(false); }

	/// <summary>Plays in the given direction: PlayForward(false) runs the tween back.</summary>
	public void PlayForward(bool forward) { Play(forward); }

	/// <summary>Plays in reverse whatever the flag.</summary>
	public void PlayReverse(bool flag) { Play(false); }

	/// <summary>Restarts from the beginning and plays forward.</summary>
	public void PlayFromBegin(bool flag)
	{
		sign = 1f;
		ResetToBeginning();
		Play(true);
	}

	public void ResetToBeginning()
	{
		factor = sign < 0f ? 1f : 0f;
		OnUpdate(factor);
	}

	public void SetOnFinished(EventDelegate.Callback del)
	{
		onFinished = new List<EventDelegate> { new EventDelegate(del) };
	}
}

public class TweenAlpha : UITweener
{
	float own = 1f;

	public float from = 1f;
	public float to = 1f;

	/// <summary>The widget's alpha.</summary>
	public float value
	{
		get { UIRect r = GetComponent<UIRect>(); return r != null ? r.alpha : own; }
		set { UIRect r = GetComponent<UIRect>(); if (r != null) r.alpha = value; else own = value; }
	}

	protected override void OnUpdate(float f) { value = Mathf.Lerp(from, to, f); }
}

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	public Vector3 value { get { return transform.localScale; } set { transform.localScale = value; } }

	protected override void OnUpdate(float f) { value = Vector3.Lerp(from, to, f); }
}

public class TweenPosition : UITweener
{
	public Vector3 from;
	public Vector3 to;

	public Vector3 value { get { return transform.localPosition; } set { transform.localPosition = value; } }

	protected override void OnUpdate(float f) { value = Vector3.Lerp(from, to, f); }
}

/// <summary>Receives NGUI's OnClick and OnPress messages and raises onClick and onPress.</summary>
public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public delegate void BoolDelegate(GameObject go, bool state);

	public enum buttonEffect { none, normal, pageTurning }

	public VoidDelegate onClick;
	public BoolDelegate onPress;

	void OnClick() { if (onClick != null) onClick(gameObject); }
	void OnPress(bool isPressed) { if (onPress != null) onPress(gameObject, isPressed); }

	public static UIEventListener Get(GameObject go)
	{
		UIEventListener listener = go.GetComponent<UIEventListener>();
		return listener != null ? listener : go.AddComponent<UIEventListener>();
	}

	/// <summary>Adds the handler to onClick, and the effect's sound to the press.</summary>
	public void RegisterDynamicBtn(VoidDelegate method, buttonEffect effect = buttonEffect.normal)
	{
		onClick += method;
		if (effect == buttonEffect.normal) SetButtonEffect();
		else if (effect == buttonEffect.pageTurning)
			onPress += (go, pressed) => { if (pressed) m_AudioManager.Instance.PlayPageTurningEffect(go); };
	}

	/// <summary>The normal click sound alone, on the press.</summary>
	public void SetButtonEffect()
	{
		onPress += (go, pressed) => { if (pressed) m_AudioManager.Instance.PlayBtnEffect(go); };
	}

	public void ClearPressAndClick()
	{
		onPress = null;
		onClick = null;
	}
}
