// Stand-in for 2D Toolkit's UI layouts (tk2dUILayout, tk2dUILayoutItem, tk2dUILayoutContainer) and
// tk2dUIScrollableArea: a container keeps its layouts in order and stacks them top to bottom.
using System;
using System.Collections.Generic;
using UnityEngine;

public class tk2dUILayout : MonoBehaviour
{
	/// <summary>Corners of the layout's box in its local space; the height sets the room it takes in a
	/// container.</summary>
	public Vector3 bMin;
	public Vector3 bMax;
}

[Serializable]
public class tk2dUILayoutItem
{
	public tk2dUILayout layout;

	/// <summary>An item that keeps its layout's own size.</summary>
	public static tk2dUILayoutItem FixedSizeLayoutItem()
	{
		return new tk2dUILayoutItem();
	}
}

public class tk2dUILayoutContainer : tk2dUILayout
{
	public List<tk2dUILayoutItem> layoutItems = new List<tk2dUILayoutItem>();

	/// <summary>Puts the layout under this container at the index (clamped to the count) and restacks.</summary>
	public void AddLayoutAtIndex(tk2dUILayout layout, tk2dUILayoutItem item, int index)
	{
		item.layout = layout;
		layoutItems.Insert(Mathf.Clamp(index, 0, layoutItems.Count), item);
		layout.transform.parent = transform;
		Stack();
	}

	public void RemoveLayout(tk2dUILayout layout)
	{
		layoutItems.RemoveAll(delegate(tk2dUILayoutItem item) { return item.layout == layout; });
		Stack();
	}

	/// <summary>Each layout's top edge goes where the one above ends, starting at y = 0.</summary>
	void Stack()
	{
		float top = 0f;
		foreach (tk2dUILayoutItem item in layoutItems)
		{
			if (item.layout == null)
			{
				continue;
			}
			item.layout.transform.localPosition = new Vector3(0f, top - item.layout.bMax.y, 0f);
			top -= item.layout.bMax.y - item.layout.bMin.y;
		}
	}
}

public class tk2dUIScrollableArea : MonoBehaviour
{
	public tk2dUILayoutContainer ContentLayoutContainer;
}
