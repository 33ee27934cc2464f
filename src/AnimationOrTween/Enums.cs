namespace AnimationOrTween
{

/// <summary>
/// Animating direction.
/// </summary>

public enum Direction
{
	/// <summary>
	/// Sign gives the play direction; Toggle reverses the current one.
	/// </summary>
	Reverse = -1,
	Toggle = 0,
	Forward = 1,
}

/// <summary>
/// What to do with the target when the player activates the widget.
/// </summary>

public enum EnableCondition
{
	DoNothing = 0,
	EnableThenPlay = 1,
}

/// <summary>
/// What to do with the target when the animation completes.
/// </summary>

public enum DisableCondition
{
	/// <summary>
	/// Sign matches Direction: disable after finishing that way.
	/// </summary>
	DisableAfterReverse = -1,
	DoNotDisable = 0,
	DisableAfterForward = 1,
}

/// <summary>
/// What will trigger the tween.
/// </summary>

public enum Trigger
{
	OnClick,
	OnHover,
	OnPress,
	OnHoverTrue,
	OnHoverFalse,
	OnPressTrue,
	OnPressFalse,
	/// <summary>
	/// Activate triggers react to the target being enabled or disabled.
	/// </summary>
	OnActivate,
	OnActivateTrue,
	OnActivateFalse,
	OnDoubleClick,
	OnSelect,
	OnSelectTrue,
	OnSelectFalse,
}

}
