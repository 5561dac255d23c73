// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dClippedSprite) and their sprite
// definition: blank placeholder art that keeps a sprite name, a size, a colour and a scale.
using System;
using UnityEngine;

[Serializable]
public class tk2dSpriteDefinition
{
	public string name;
	/// <summary>Size of the blank placeholder art, in local units; the host sets it.</summary>
	public Vector2 size;
}

public class tk2dBaseSprite : MonoBehaviour
{
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	public tk2dSpriteDefinition CurrentSprite = new tk2dSpriteDefinition();

	/// <summary>Only the name changes; the placeholder keeps its size. A new definition is made so that
	/// clones sharing the old one keep their own name.</summary>
	public void SetSprite(string name)
	{
		tk2dSpriteDefinition definition = new tk2dSpriteDefinition();
		definition.name = name;
		definition.size = CurrentSprite.size;
		CurrentSprite = definition;
	}

	public Bounds GetBounds()
	{
		return GetUntrimmedBounds();
	}

	public Bounds GetUntrimmedBounds()
	{
		return new Bounds(Vector3.zero, new Vector3(CurrentSprite.size.x * scale.x, CurrentSprite.size.y * scale.y, 0f));
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dClippedSprite : tk2dBaseSprite
{
	public Vector2 clipBottomLeft = new Vector2(0f, 0f);
	public Vector2 clipTopRight = new Vector2(1f, 1f);
}
