/*
 * An animal that rewards hits. Each hit scores moleScore times the current multiplier and then
 * raises the multiplier, while a mole that sinks unhit resets it to 1. Its arms are clipped
 * sprites that follow the body's shared lerpFrac on their own schedule, and a short two-frame
 * sprite swap shows each hit.
 */
using UnityEngine;
using System.Collections;

public class Mole : Animal 
{
    public tk2dClippedSprite leftArm;
    public tk2dClippedSprite rightArm;

    /// <summary>
    /// Static, so every mole shares one throttle for the combo-lost sound.
    /// </summary>
    private static float lastTimePlayed = 0;

    protected override void Hit()
    {
        base.Hit();
        DalrilinAudio.Play("MoleHit");
        // Scoring uses the multiplier before it is raised: with moleScore 10 and multiplier 3 this
        // shows +30, and the multiplier becomes 4.
        int score = Game.Config.MiscData.moleScore * LevelManager.Instance.Multiplier;
        StartCoroutine(HitAnimation());
        HUD.Instance.FloatText("+" + score.ToString(), transform.parent,
            body.transform.localPosition.y + body.GetBounds().size.y / 1.5f);
        LevelManager.Instance.MolesHit++;
        LevelManager.Instance.Score += score;
        LevelManager.Instance.Multiplier++;
    }

    IEnumerator HitAnimation()
    {
        body.SetSprite("MoleHit1Body");
        leftArm.SetSprite("MoleHit1ArmLeft");
        rightArm.SetSprite("MoleHit1ArmRight");
        yield return new WaitForSeconds(0.02f);
        body.SetSprite("MoleHit2Body");
        leftArm.SetSprite("MoleHit2ArmLeft");
        rightArm.SetSprite("MoleHit2ArmRight");
    }

    protected override void PopOutAnimation()
    {
        // The arms stay hidden until the body is halfway up and then move at double speed. At
        // lerpFrac 0.75 the arms are at 0.5.
        float lerpFrac = Mathf.Max(0, this.lerpFrac - 0.5f) * 2;
        leftArm.transform.localPosition =
            Vector3.Lerp(new Vector3(100, 100, -0.1f), new Vector3(0, 114, -0.1f), lerpFrac);
        leftArm.transform.localRotation =
            Quaternion.Lerp(Quaternion.Euler(0, 0, -15), Quaternion.identity, lerpFrac);
        rightArm.transform.localPosition =
            Vector3.Lerp(new Vector3(-130, 90, -0.1f), new Vector3(0, 114, -0.1f), lerpFrac);
        rightArm.transform.localRotation =
            Quaternion.Lerp(Quaternion.Euler(0, 0, 20), Quaternion.identity, lerpFrac);
        leftArm.clipTopRight = Vector2.Lerp(new Vector2(1, 0), new Vector2(1, 0.27f), lerpFrac);
        rightArm.clipTopRight = Vector2.Lerp(new Vector2(1, 0), new Vector2(1, 0.31f), lerpFrac);
    }

    protected override void PopInAnimation()
    {
        // The arms pull in at double speed and finish by half of the sink. At lerpFrac 0.3 they
        // are at 0.6.
        float lerpFrac = Mathf.Min(this.lerpFrac * 2, 1);
        leftArm.transform.localPosition =
            Vector3.Lerp(new Vector3(0, 114, -0.1f), new Vector3(100, 100, -0.1f), lerpFrac);
        leftArm.transform.localRotation =
            Quaternion.Lerp(Quaternion.identity, Quaternion.Euler(0, 0, -15), lerpFrac);
        rightArm.transform.localPosition =
            Vector3.Lerp(new Vector3(0, 114, -0.1f), new Vector3(-130, 90, -0.1f), lerpFrac);
        rightArm.transform.localRotation =
            Quaternion.Lerp(Quaternion.identity, Quaternion.Euler(0, 0, 20), lerpFrac);
        leftArm.clipTopRight = Vector2.Lerp(new Vector2(1, 0.27f), new Vector2(1, 0), lerpFrac);
        rightArm.clipTopRight = Vector2.Lerp(new Vector2(1, 0.31f), new Vector2(1, 0), lerpFrac);
    }

    protected override void DestroyAnimal()
    {
        if (!isHit)
        {
            // Several moles missed within 0.5 s of real time play the sound only once, although
            // each of them still resets the multiplier.
            if (Time.realtimeSinceStartup - lastTimePlayed > 0.5f)
            {
                DalrilinAudio.Play("ComboLost");
                lastTimePlayed = Time.realtimeSinceStartup;
            }
            LevelManager.Instance.Multiplier = 1;
        }
        base.DestroyAnimal();
    }

}
