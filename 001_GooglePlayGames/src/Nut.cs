/*
 * A clickable nut that drops to a random spot, waits and fades away unless it is clicked. A click
 * moves it under the nuts board, where it flies into place and fades, and then it adds one to the
 * Nuts count. Either path leaves the GameBusy count where it was: NutFall raises it, and whichever
 * coroutine ends last lowers it.
 */
using UnityEngine;
using System.Collections;

public class Nut : MonoBehaviour 
{
    public tk2dSprite nutSprite;
    public tk2dUIItem UI;

    void OnEnable() { UI.OnClick += Hit; }
    void OnDisable() { UI.OnClick -= Hit; }

    void Start()
    {
        StartCoroutine(NutFall());
    }

    void Hit()
    {
        DalrilinAudio.Play("NutCollected");
        collider.isTrigger = true;
        // Setting transform.parent keeps the world position, so the nut starts its flight to the
        // board from where it was clicked.
        transform.parent = GameObject.Find("/Game/HUD/UpperRightAnchor/NutsBoard").transform;
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, -1);
        // This stops NutFall before it can lower GameBusy or destroy the nut. NutCollect does both
        // instead, so the counter still goes down only once.
        StopAllCoroutines();
        StartCoroutine(NutCollect());
    }

    IEnumerator NutFall()
    {
        LevelManager.Instance.GameBusy++;

        float randomDropPositionX = Random.Range(-100f, 100f);
        // The drop spot is higher the farther it lands from the centre: x = -60 gives y = -38, so
        // y stays between -50 and -30.
        float randomDropPositionY = Mathf.Abs(randomDropPositionX / 5) - 50;
        float currentPositionX = transform.localPosition.x;
        float currentPositionY = transform.localPosition.y;

        float duration = 0.5f;
        float lerpTime = 0;
        while (lerpTime < duration)
        {
            lerpTime += Time.deltaTime;
            float lerpFrac = Mathf.Clamp(lerpTime / duration, 0f, 1f);
            float targetPositionX = Mathf.Lerp(currentPositionX, randomDropPositionX, lerpFrac * (2 - lerpFrac));
            // X eases out while Y eases in with t², so the nut drifts sideways and speeds up as it
            // falls.
            float targetPositionY = Mathf.Lerp(currentPositionY, randomDropPositionY, lerpFrac * lerpFrac);
            transform.localPosition = new Vector3(targetPositionX, targetPositionY, -1);
            yield return null;
        }

        // Half of nutTimeout is spent lying still and the other half fading to full transparency.
        duration = Game.Config.MiscData.nutTimeout / 2f;
        lerpTime = 0;
        yield return new WaitForSeconds(duration);
        while (lerpTime < duration)
        {
            lerpTime += Time.deltaTime;
            float lerpFrac = Mathf.Clamp(lerpTime / duration, 0f, 1f);
            lerpFrac *= lerpFrac;
            nutSprite.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), lerpFrac);
            yield return null;
        }
        LevelManager.Instance.GameBusy--;
        Destroy(gameObject);
    }

    IEnumerator NutCollect()
    {
        // A nut clicked while fading is made fully opaque again before its flight.
        nutSprite.color = Color.white;
        Vector3 targetPosition = new Vector3(-40, 0, -1);
        Quaternion targetRotation = Quaternion.Euler(0, 0, 90);
        Vector3 currentPosition = transform.localPosition;
        Quaternion currentRotation = transform.localRotation;

        float duration = 1f;
        float lerpTime = 0;
        while (lerpTime < duration)
        {
            lerpTime += Time.deltaTime;
            float lerpFrac = Mathf.Clamp(lerpTime / duration, 0f, 1f);
            lerpFrac *= (2 - lerpFrac);
            transform.localPosition = Vector3.Lerp(currentPosition, targetPosition, lerpFrac);
            transform.localRotation = Quaternion.Lerp(currentRotation, targetRotation, lerpFrac);
            yield return null;
        }

        duration = 1f;
        lerpTime = 0;
        while (lerpTime < duration)
        {
            lerpTime += Time.deltaTime;
            float lerpFrac = Mathf.Clamp(lerpTime / duration, 0f, 1f);
            lerpFrac *= lerpFrac;
            nutSprite.color = Color.Lerp(Color.white, new Color(1, 1, 1, 0), lerpFrac);
            yield return null;
        }

        DalrilinAudio.Play("LifeGained");
        LevelManager.Instance.Nuts++;
        LevelManager.Instance.GameBusy--;
        Destroy(gameObject);
    }


}
