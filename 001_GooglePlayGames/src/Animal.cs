/*
 * Controls one animal in a hole: it rises, waits to be hit or for its time to pass, sinks, frees
 * its hole and destroys itself. OnEnable sizes the animal by its hole's depth, records the hidden
 * and popped heights and starts it hidden. Start then runs AnimalBehaviour, which chains PopOut,
 * Wait and PopIn in order. A press on the UI item calls Hit, which ends Wait early and adds a
 * pause to PopIn. Subclasses hook in through Hit, the two per-frame animation methods, which read
 * the shared lerpFrac, and DestroyAnimal.
 */
using UnityEngine;
using System.Collections;

public class Animal : MonoBehaviour
{
    protected float lerpFrac;
    protected float poppedPos;
    protected float hiddenPos;
    protected Vector2 poppedClip = new Vector2(0f, 0.0647482f);
    protected Vector2 hiddenClip = new Vector2(0f, 0.9352518f);

    public tk2dClippedSprite body;
    public tk2dUIItem UI;
    protected bool isHit;

    void OnEnable()
    {
        UI.OnDown += Hit;
        // Scale shrinks as the hole's z rises: a parent z of -60 gives 1.0 and a z of 0 gives 0.5.
        float scale = transform.parent.localPosition.z / -120 + 0.5f;
        transform.localScale = new Vector3(scale, scale, scale);
        float height = body.GetUntrimmedBounds().size.y;
        // Both heights come from the body's starting position, before it is moved. With y = 0 and
        // a height of 200, popped is 74 and hidden is -100.
        poppedPos = body.transform.localPosition.y + height / 2 - 26;
        hiddenPos = body.transform.localPosition.y - height / 2;
        body.transform.localPosition = new Vector3(0, hiddenPos, 0);
        body.clipBottomLeft = hiddenClip;
    }

    void OnDisable()
    {
        UI.OnDown -= Hit;
    }

    void Start()
    {
        StartCoroutine(AnimalBehaviour());
    }

    protected virtual void Hit()
    {
        isHit = true;
        // Turning the collider off stops a second press on the same animal from scoring again.
        body.collider.enabled = false;
    }

    public IEnumerator AnimalBehaviour()
    {
        // GameBusy counts running animal routines. The decrement after DestroyAnimal still runs
        // because Destroy takes effect later in the frame.
        LevelManager.Instance.GameBusy++;
        yield return StartCoroutine(PopOut());
        yield return StartCoroutine(Wait());
        yield return StartCoroutine(PopIn());
        ReleaseHole();
        DestroyAnimal();
        LevelManager.Instance.GameBusy--;
    }

    protected virtual void PopOutAnimation() { }
    protected virtual void PopInAnimation() { }
    // Lerp the animal up, and add animation progression
    IEnumerator PopOut()
    {
        float lerpTime = 0;
        while (lerpTime < Game.Config.LevelData.popTime)
        {
            lerpTime += Time.deltaTime;
            lerpFrac = Mathf.Clamp(lerpTime / Game.Config.LevelData.popTime, 0f, 1f);
            // Ease-out curve: half the time gives 0.5 * 1.5 = 0.75 of the travel.
            lerpFrac = lerpFrac * (2 - lerpFrac);
            body.transform.localPosition = new Vector3(0, Mathf.Lerp(hiddenPos, poppedPos, lerpFrac), 0);
            body.clipBottomLeft = Vector2.Lerp(hiddenClip, poppedClip, lerpFrac);
            PopOutAnimation();
            yield return null;
        }
    }
    // Wait for the animal hit
    IEnumerator Wait()
    {
        float elapsedTime = 0;
        while (elapsedTime < Game.Config.LevelData.stayTime 
            // and the animal is not hit
            && !isHit)
        {
            elapsedTime += Time.deltaTime;
            yield return null;
        }
    }
    // Lerp the animal down, and add animation progression
    IEnumerator PopIn()
    {
        bool isDelayed = false;
        float lerpTime = 0;
        while (lerpTime < Game.Config.LevelData.popTime)
        {
            // After a hit, the delay is taken only once, on the first frame, so the sink then
            // plays at normal speed.
            if (isHit && !isDelayed)
            {
                isDelayed = true;
                yield return new WaitForSeconds(Game.Config.LevelData.delayHit);
            }
            lerpTime += Time.deltaTime;
            lerpFrac = Mathf.Clamp(lerpTime / Game.Config.LevelData.popTime, 0f, 1f);
            lerpFrac = lerpFrac * (2 - lerpFrac);
            body.transform.localPosition = new Vector3(0, Mathf.Lerp(poppedPos, hiddenPos, lerpFrac), 0);
            body.clipBottomLeft = Vector2.Lerp(poppedClip, hiddenClip, lerpFrac);
            PopInAnimation();
            yield return null;
        }
    }
    // Release hole for other animals to pop out
    void ReleaseHole()
    {
        // The hole's index comes from its parent's name, from the sixth character on, which must
        // parse as an integer. A suffix of 3 clears BusyHoles[2].
        LevelManager.Instance.BusyHoles[int.Parse(transform.parent.name.Substring(5)) - 1] = false;
    }
    // Destory the animal game object
    protected virtual void DestroyAnimal()
    {
        Destroy(gameObject);
    }
}
