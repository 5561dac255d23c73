using UnityEngine;

/// <summary>
/// A squirrel scores, counts a bonus and drops its nut when hit.
/// </summary>
public class Squirrel : Animal
{
	public Nut nut;

	protected override void Hit()
	{
		base.Hit();
		DalrilinAudio.Play("SquirrelHit");
		int score = Game.Config.MiscData.squirrelScore;
		HUD.Instance.FloatText("+" + score.ToString(), transform.parent,
			body.transform.localPosition.y + body.GetBounds().size.y / 1.5f);
		LevelManager.Instance.Score += score;
		LevelManager.Instance.Bonus++;
		// The nut stays in the hole when the squirrel goes; enabling it starts its fall.
		nut.transform.parent = transform.parent;
		nut.enabled = true;
	}
}
