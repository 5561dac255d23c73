/*
 * An animal to avoid: hitting it costs a nut and resets the multiplier. Its ears and hit stars are
 * clipped sprites that track the shared lerpFrac. It does not override DestroyAnimal, so letting a
 * rabbit sink unhit changes nothing.
 */
using UnityEngine;
using System.Collections;

public class Rabbit : Animal
{
    public tk2dClippedSprite earLeft;
    public tk2dClippedSprite earRight;
    public tk2dClippedSprite stars;

    protected override void Hit()
    {
        base.Hit();
        DalrilinAudio.Play("RabbitHit");
        StartCoroutine(HitAnimation());
        HUD.Instance.FloatText("OUCH", transform.parent, 
            body.transform.localPosition.y + body.GetBounds().size.y / 1.5f);
        // Nuts is lowered with no check here, so any floor on it lies in LevelManager.
        LevelManager.Instance.Nuts--;
        LevelManager.Instance.Multiplier = 1;
    }

    IEnumerator HitAnimation()
    {
        earLeft.renderer.enabled = false;
        earRight.renderer.enabled = false;
        body.SetSprite("RabbitHit1");
        yield return new WaitForSeconds(0.02f);
        body.SetSprite("RabbitHit2");
        stars.renderer.enabled = true;
        // Nothing in this class or Animal returns lerpFrac to zero once popping out has moved it,
        // so the three-frame cycle of 0.3 s repeats until the object is destroyed.
        while (lerpFrac > 0)
        {
            stars.SetSprite("RabbitHitStars1");
            yield return new WaitForSeconds(0.1f);
            stars.SetSprite("RabbitHitStars2");
            yield return new WaitForSeconds(0.1f);
            stars.SetSprite("RabbitHitStars3");
            yield return new WaitForSeconds(0.1f);
        }
    }

    protected override void PopOutAnimation()
    {
        // The ears straighten only in the last quarter of the rise. At lerpFrac 0.875 they are at
        // 0.5. Their clipping follows the full lerpFrac.
        float lerpFrac = Mathf.Max(0, this.lerpFrac - 0.75f) * 4;
        earLeft.clipBottomLeft = Vector2.Lerp(hiddenClip, new Vector2(0, 0.25f), this.lerpFrac);
        earRight.clipBottomLeft = Vector2.Lerp(hiddenClip, new Vector2(0, 0.25f), this.lerpFrac);
        earLeft.transform.localRotation =
            Quaternion.Lerp(Quaternion.Euler(0, 0, 25), Quaternion.identity, lerpFrac);
        earRight.transform.localRotation =
            Quaternion.Lerp(Quaternion.Euler(0, 0, -25), Quaternion.identity, lerpFrac);
    }

    protected override void PopInAnimation()
    {
        // The ears tilt back within the first third of the sink. At lerpFrac 0.2 they are at 0.6.
        float lerpFrac = Mathf.Min(this.lerpFrac * 3, 1);
        earLeft.clipBottomLeft = Vector2.Lerp(new Vector2(0, 0.25f), hiddenClip, this.lerpFrac);
        earRight.clipBottomLeft = Vector2.Lerp(new Vector2(0, 0.25f), hiddenClip, this.lerpFrac);
        earLeft.transform.localRotation =
            Quaternion.Lerp(Quaternion.identity, Quaternion.Euler(0, 0, 25), lerpFrac);
        earRight.transform.localRotation =
            Quaternion.Lerp(Quaternion.identity, Quaternion.Euler(0, 0, -25), lerpFrac);
        stars.clipBottomLeft = Vector2.Lerp(new Vector2(0, 0.25f), hiddenClip, this.lerpFrac);
    }
}
