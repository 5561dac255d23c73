// Stand-in for 2D Toolkit's UI items (tk2dUIItem, tk2dUIBaseItemControl, tk2dUIToggleButton): the host
// presses and releases an item, which raises OnDown, OnUp, OnClick and OnRelease.
using UnityEngine;

public class tk2dUIItem : MonoBehaviour
{
	public event System.Action OnDown;
	public event System.Action OnUp;
	public event System.Action OnClick;
	public event System.Action OnRelease;

	public bool IsPressed { get; private set; }

	/// <summary>Set by Exit while pressed: the coming release then raises only OnRelease.</summary>
	private bool exited;

	/// <summary>Host input: the pointer goes down on this item. An inactive or disabled item, or one whose
	/// collider is missing, disabled or a trigger, takes no press.</summary>
	public bool Press(tk2dUITouch touch)
	{
		Collider itemCollider = collider;
		if (!gameObject.activeInHierarchy || !enabled || itemCollider == null || !itemCollider.enabled || itemCollider.isTrigger)
		{
			return false;
		}
		IsPressed = true;
		exited = false;
		if (OnDown != null)
		{
			OnDown();
		}
		return true;
	}

	/// <summary>Host input: the pointer goes up after a press of this item.</summary>
	public void Release()
	{
		if (IsPressed)
		{
			IsPressed = false;
			if (OnUp != null)
			{
				OnUp();
			}
			if (OnClick != null)
			{
				OnClick();
			}
		}
		else if (!exited)
		{
			return;
		}
		exited = false;
		if (OnRelease != null)
		{
			OnRelease();
		}
	}

	/// <summary>The item is no longer pressed, so the coming release gives no click.</summary>
	public void Exit()
	{
		if (!IsPressed)
		{
			return;
		}
		IsPressed = false;
		exited = true;
		if (OnUp != null)
		{
			OnUp();
		}
	}
}

public class tk2dUIBaseItemControl : MonoBehaviour
{
	public tk2dUIItem uiItem;
}

/// <summary>Flips its state on each click of its item.</summary>
public class tk2dUIToggleButton : tk2dUIBaseItemControl
{
	private bool isOn;

	public event System.Action<tk2dUIToggleButton> OnToggle;

	public bool IsOn
	{
		get { return isOn; }
		set
		{
			if (isOn != value)
			{
				isOn = value;
				if (OnToggle != null)
				{
					OnToggle(this);
				}
			}
		}
	}

	void OnEnable()
	{
		if (uiItem != null)
		{
			uiItem.OnClick += Toggle;
		}
	}

	void OnDisable()
	{
		if (uiItem != null)
		{
			uiItem.OnClick -= Toggle;
		}
	}

	void Toggle()
	{
		IsOn = !IsOn;
	}
}
