/*
 * Drives one level button. It shows the level's snapshot and numbering and locks or unlocks its
 * Button against GameData.levelsCompleted. It opens the level through its LevelSelect and plays a
 * staggered bounce when worlds change. Each bounce rises from and returns to the position recorded
 * on its first call.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class LevelSelectButton : MonoBehaviour
{
    [SerializeField]
    private Image lvlIcon;
    [SerializeField] 
    private TMP_Text lvlNumber;

    public AnimationCurve bounceCurve;
    public float bounceDuration;
    public float bounceAmt;
    public float bounceOffset = 0.03f;

    private LevelAsset levelAsset;
    private LevelSelect levelSelect;
    private Coroutine bounceRoutine;
    private Vector3 originalPos;
    private bool recordedPosFlag = false;
    private bool locked = false;

    public void SetupLevelIcon(LevelAsset la, LevelSelect ls, int worldIndex, int levelIndex, bool bounce)
    {
        levelAsset = la;
        levelSelect = ls;

        lvlIcon.sprite = la.levelSnapshot;
        lvlNumber.text = worldIndex + " - " + levelIndex + "\n" + la.levelName;

        // The global level number is (world - 1) * 25 + level, as LevelSelect lays the worlds out.
        // A button unlocks when that number is at most levelsCompleted + 1, and locks otherwise,
        // e.g. world 2 level 3 is 28 and needs 27 completed.
        if (locked || (worldIndex - 1) * 25 + levelIndex <= GameData.levelsCompleted + 1)
        {
            // Only a button that is currently locked gets unlocked here; an unlocked one that
            // qualifies stays as it is.
            if(locked && (worldIndex-1) * 25 + levelIndex <= GameData.levelsCompleted + 1)
            {
                Unlock();
            }
        }
        else
        {
            Lock();
        }

        if (bounce)
        {
            // Delay grows with the level index, e.g. level 5 waits 5 * 0.03 = 0.15 seconds, so the
            // buttons bounce one after another.
            Bounce(levelIndex * bounceOffset);
        }
    }

    private void Bounce(float offset)
    {
        // The first bounce records the resting position, and later ones snap back to it first so
        // that an interrupted bounce does not shift the button.
        if (!recordedPosFlag)
        {
            recordedPosFlag = true;
            originalPos = transform.position;
        }
        else
        {
            transform.position = originalPos;
        }

        if (bounceRoutine != null)
            StopCoroutine(bounceRoutine);
        bounceRoutine = StartCoroutine(BounceRoutine(offset));
    }

    private IEnumerator BounceRoutine(float offset)
    {
        yield return new WaitForSeconds(offset);

        float t = 0;
        while(t < bounceDuration)
        {
            t += Time.deltaTime;
            float evalY = bounceCurve.Evaluate(t / bounceDuration);

            // LerpUnclamped lets curve values outside 0 to 1 overshoot, e.g. a value of 1.2 lifts
            // the button 1.2 * bounceAmt.
            transform.position = Vector3.LerpUnclamped(originalPos, new Vector3(originalPos.x, originalPos.y + bounceAmt), evalY);
            yield return null;
        }

        // t can pass bounceDuration on the last frame, so the button is put back exactly at rest.
        transform.position = originalPos;
    }

    public void PlayMe()
    {
        levelSelect.PlayLevel(levelAsset);
    }
    public void Lock()
    {
        // Lock and Unlock do nothing when already in the requested state, which is tracked by
        // locked rather than read from the Button.
        if (locked) return;
        locked = true;

        GetComponent<Button>().interactable = false;
    }

    public void Unlock()
    {
        if (!locked) return;
        locked = false;

        GetComponent<Button>().interactable = true;
    }
}
