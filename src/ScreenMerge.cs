/*
 * Animates the viewport rectangles and local positions of three player cameras, first through an
 * intro that lays them out as three horizontal strips, then through merges that hand a dead
 * player's screen space to the survivors. Update polls GameManager's three death flags. For 1.5
 * seconds after each death it starts DeathMerge every frame, until DeathLock sets the matching
 * lock flag. DeathMerge picks a layout coroutine from GameManager.deathCount and advances the
 * shared lerp timers. Each layout coroutine applies a single easing step and ends, so the
 * animation only moves forward while those coroutines keep being restarted.
 */
using UnityEngine;
using System.Collections;

public class ScreenMerge : MonoBehaviour
{
    /// <summary>
    /// Indexed 0 to 2 throughout. In the merge code cameras[0] follows topPlayerDead, cameras[1]
    /// follows centerPlayerDead and cameras[2] follows bottomPlayerDead. With fewer than three
    /// entries, a layout step throws.
    /// </summary>
    public Camera[] cameras;
    /// <summary>
    /// The timers advance by mergeSpeed / 0.25 per second. The default of 1 therefore gives 4 per
    /// second, and doubleLerpTime reaches its cap of 1 after about a quarter second of DeathMerge
    /// calls.
    /// </summary>
    public float mergeSpeed = 1f;
    float totalLerpTime = 1f;
    /// <summary>
    /// While this is true, Update starts a new IntroMerge every frame; the first of those clears it
    /// about four seconds later.
    /// </summary>
    [HideInInspector]
    public bool intro;

    /// <summary>
    /// Lock flags that DeathLock sets 1.5 s after the matching GameManager flag turns true. They
    /// stop Update from restarting the merge, and MergeFinish reads them in place of GameManager's
    /// flags.
    /// </summary>
    bool topDeath, centerDeath, bottomDeath;
    /// <summary>
    /// DeathMerge sets these to let the timers advance. Nothing in this class clears them, so a
    /// timer keeps growing on later calls until it reaches its cap.
    /// </summary>
    bool singleCheck, doubleCheck;
    /// <summary>
    /// Grows by 0.02 per second while intro is true, which is about 0.0003 per frame at 60 fps.
    /// </summary>
    float introLerpTime;
    float singleLerpTime;
    float doubleLerpTime;

    PlayerManager playerManager;
    GameManager gameManager;

    // Use this for initialization
    void Start ()
    {
        playerManager = FindObjectOfType<PlayerManager>();
        gameManager = FindObjectOfType<GameManager>();
    }
	
    // Update is called once per frame
    void Update ()
    {        
        // IntroMerge waits one second before its step, so the intro frames stack up overlapping
        // instances. Each one applies a single easing step with the introLerpTime that is current
        // when it wakes.
        if(intro == true)
        {
            introLerpTime += (.02f * Time.deltaTime);
            StartCoroutine(IntroMerge());
        }
        // The death flag is already true, but the lock flag flips only after 1.5 s. In that window
        // each branch starts another DeathMerge and another DeathLock every frame, and each merge
        // applies one step.
        if(gameManager.topPlayerDead == true && topDeath == false)
        {
            StartCoroutine(DeathMerge());
            StartCoroutine(DeathLock(0));
        }
        if (gameManager.centerPlayerDead == true && centerDeath == false)
        {
            StartCoroutine(DeathMerge());
            StartCoroutine(DeathLock(1));
        }
        if (gameManager.bottomPlayerDead == true && bottomDeath == false)
        {
            StartCoroutine(DeathMerge());
            StartCoroutine(DeathLock(2));
        }
    }

    //locks top, center, and bottom player camera when they die
    public IEnumerator DeathLock(int selectedWorld)
    {
       // Each case only waits and then sets its lock flag; a value outside 0 to 2 sets nothing and
       // ends after one frame.
       switch(selectedWorld)
        {
            case 0:
                yield return new WaitForSeconds(1.5f);
                topDeath = true;
                break;
            case 1:
                yield return new WaitForSeconds(1.5f);
                centerDeath = true;
                break;
            case 2:
                yield return new WaitForSeconds(1.5f);
                bottomDeath = true;
                break;
        }
        yield return null;
    }

    //screen merge for players
    public IEnumerator DeathMerge()
    {
        //updates the camra view to reflect the number of players left
        switch(gameManager.deathCount)
        {
            // StartCoroutine runs the chosen layout coroutine up to its first yield right away, so
            // that step uses the timer value from before this call's increment below. A deathCount
            // of 0 also sets singleCheck, because MergeFinish reads singleLerpTime; any other
            // count starts no layout but still advances the timers.
            case 2:
                doubleCheck = true;
                StartCoroutine(MergeToDouble());
                break;
            case 1:
                singleCheck = true;
                StartCoroutine(MergeToSingle());
                break;
            case 0:
                singleCheck = true;
                StartCoroutine(MergeFinish());
                break;
        }

        //Lerp time for 3 player screens when one player dies
        if (doubleLerpTime < 1 && doubleCheck == true)
        {
            // The check runs before the add, so the timer can end slightly above 1. Mathf.Lerp
            // clamps its fraction to 1, so the overshoot just lands the rects on their targets.
            doubleLerpTime += (mergeSpeed / .25f) * Time.deltaTime;
        }
        //Lerp time for 2 player screens when one player dies
        if (singleLerpTime < 5 && singleCheck == true)
        {
            // The cap is 5 rather than 1, but Lerp clamps the fraction, so any value from 1 upward
            // already snaps the rects to their targets.
            singleLerpTime += (mergeSpeed / .25f) * Time.deltaTime;
        }
        yield return null;
    }

    //screen diplay at the intro for three players
    IEnumerator IntroMerge()
    {
        // Each Mathf.Lerp reads the camera's current rect value, so a step with fraction t closes
        // t of the remaining gap. Viewport y is measured from the bottom, so y 0.665 with height
        // 0.335 puts cameras[0] in the top strip, cameras[1] in the middle and cameras[2] at the
        // bottom.
        yield return new WaitForSeconds(1);
        //top player
        cameras[1].rect = new Rect(0f, Mathf.Lerp(cameras[1].rect.y, .335f, introLerpTime),
                1f, Mathf.Lerp(cameras[1].rect.height, .335f, introLerpTime));
        // Vector3.Lerp with Time.deltaTime moves the camera that fraction of the way toward x -3,
        // z -8 while keeping its y, which is about 1.7% per step at 60 fps.
        cameras[1].gameObject.transform.localPosition = Vector3.Lerp(cameras[1].transform.localPosition,
                new Vector3(-3f, cameras[1].gameObject.transform.localPosition.y, -8f), Time.deltaTime);
        //center player
        cameras[0].rect = new Rect(0f, Mathf.Lerp(cameras[0].rect.y, .665f, introLerpTime),
                1f, Mathf.Lerp(cameras[0].rect.height, .335f, introLerpTime));
        cameras[0].gameObject.transform.localPosition = Vector3.Lerp(cameras[0].transform.localPosition,
                new Vector3(-3f, cameras[0].gameObject.transform.localPosition.y, -8f), Time.deltaTime);
        //bottom player
        cameras[2].rect = new Rect(0f, 0f, 1f,
                Mathf.Lerp(cameras[2].rect.height, .335f, introLerpTime));
        cameras[2].gameObject.transform.localPosition = Vector3.Lerp(cameras[2].transform.localPosition,
                new Vector3(-3f, cameras[2].gameObject.transform.localPosition.y, -8f), Time.deltaTime);
        yield return new WaitForSeconds(3);

        // Clearing intro after the extra three seconds stops Update from starting more instances,
        // but instances already waiting still run their step and clear it again.
        intro = false;
    }

    //screen merge when only one player is left
    IEnumerator MergeFinish()
    {
        // Only the first lock flag that is still false gets handled. cameras[0] or cameras[2]
        // eases to a full-screen rect at y 0 and height 1, while for cameras[1] only the position
        // moves toward x -2.25, z -5.
        float journeyLerpTime = singleLerpTime / totalLerpTime;

        if (topDeath == false)
        {
            cameras[0].rect = new Rect(0f, Mathf.Lerp(cameras[0].rect.y, 0, journeyLerpTime),
                    1f, Mathf.Lerp(cameras[0].rect.height, 1, journeyLerpTime));
        }
        else if (centerDeath == false)
        {
            cameras[1].gameObject.transform.localPosition = Vector3.Lerp(cameras[1].transform.localPosition,
                    new Vector3(-2.25f, cameras[1].gameObject.transform.localPosition.y, -5f), Time.deltaTime);
        }
        else if (bottomDeath == false)
        {
            cameras[2].rect = new Rect(0f, Mathf.Lerp(cameras[2].rect.y, 0, journeyLerpTime),
                    1f, Mathf.Lerp(cameras[2].rect.height, 1, journeyLerpTime));
        }
        yield return null;
    }

    //screen merge when two players are left
    IEnumerator MergeToSingle()
    {
        // For example, with singleLerpTime at 0.5, a rect at height 0.5 easing toward 1 becomes
        // 0.75 in one step.
        float journeyLerpTime = singleLerpTime / totalLerpTime;

        // The three blocks are independent, one for each surviving flag, so with two survivors two
        // blocks run in the same call. Each block moves its own camera closer, toward x -2.25, z
        // -5, and then chooses how to clear the others based on their current heights.
        if (gameManager.topPlayerDead == false)
        {
            cameras[0].rect = new Rect(0f, Mathf.Lerp(cameras[0].rect.y, 0, journeyLerpTime),
                    1f, Mathf.Lerp(cameras[0].rect.height, 1, journeyLerpTime));
            cameras[0].gameObject.transform.localPosition = Vector3.Lerp(cameras[0].transform.localPosition,
                    new Vector3(-2.25f, cameras[0].gameObject.transform.localPosition.y, -5f), Time.deltaTime);


            // The height > 0 tests read rects that these steps keep shrinking. Once the fraction
            // reaches 1, the heights land exactly on 0 and the tests turn false, which sends later
            // calls to another branch.
            if (cameras[1].rect.height > 0 && gameManager.bottomPlayerDead == false)
            {
                cameras[2].rect = new Rect(0f, Mathf.Lerp(cameras[2].rect.y, 0, journeyLerpTime),
                        1f, Mathf.Lerp(cameras[2].rect.height, 0, journeyLerpTime));
            }
            else if (cameras[2].rect.height > 0 && gameManager.centerPlayerDead == false)
            {
                cameras[1].rect = new Rect(0f, Mathf.Lerp(cameras[1].rect.y, 0, journeyLerpTime),
                        1f, Mathf.Lerp(cameras[1].rect.height, 0, journeyLerpTime));
            }
            else if (gameManager.centerPlayerDead == true && gameManager.bottomPlayerDead == true)
            {
                cameras[1].rect = new Rect(0f, Mathf.Lerp(cameras[1].rect.y, 0, journeyLerpTime),
                        1f, Mathf.Lerp(cameras[1].rect.height, 0, journeyLerpTime));
                cameras[2].rect = new Rect(0f, Mathf.Lerp(cameras[2].rect.y, 0, journeyLerpTime),
                        1f, Mathf.Lerp(cameras[2].rect.height, 0, journeyLerpTime));
            }
        }

        if(gameManager.centerPlayerDead == false)
        {
            cameras[1].gameObject.transform.localPosition = Vector3.Lerp(cameras[1].transform.localPosition,
                    new Vector3(-2.25f, cameras[1].gameObject.transform.localPosition.y, -5f), Time.deltaTime);

            if (cameras[2].rect.height > 0 && gameManager.topPlayerDead == false)
            {
                // A y of 1 puts the rect's lower edge at the top of the screen, so easing
                // cameras[0] there pushes it out of view while cameras[1] fills the screen from y
                // 0.
                cameras[0].rect = new Rect(0f, Mathf.Lerp(cameras[0].rect.y, 1, journeyLerpTime),
                        1f, Mathf.Lerp(cameras[0].rect.height, 1, journeyLerpTime));

                cameras[1].rect = new Rect(0f, Mathf.Lerp(cameras[1].rect.y, 0, journeyLerpTime),
                        1f, Mathf.Lerp(cameras[1].rect.height, 1, journeyLerpTime));
            }
            else if (cameras[0].rect.height > 0 && gameManager.bottomPlayerDead == false)
            {
                cameras[1].rect = new Rect(0f, Mathf.Lerp(cameras[1].rect.y, 0, journeyLerpTime),
                        1f, Mathf.Lerp(cameras[1].rect.height, 1, journeyLerpTime));

                cameras[2].rect = new Rect(0f, Mathf.Lerp(cameras[2].rect.y, 0, journeyLerpTime),
                        1f, Mathf.Lerp(cameras[2].rect.height, 1, journeyLerpTime));
            }
            else if(gameManager.topPlayerDead == true && gameManager.bottomPlayerDead == true)
            {
                cameras[0].rect = new Rect(0f, Mathf.Lerp(cameras[0].rect.y, 1, journeyLerpTime),
                        1f, Mathf.Lerp(cameras[0].rect.height, 0, journeyLerpTime));

                cameras[1].rect = new Rect(0f, Mathf.Lerp(cameras[1].rect.y, 0, journeyLerpTime),
                        1f, Mathf.Lerp(cameras[1].rect.height, 1, journeyLerpTime));
                cameras[2].rect = new Rect(0f, Mathf.Lerp(cameras[2].rect.y, 0, journeyLerpTime),
                        1f, Mathf.Lerp(cameras[2].rect.height, 0, journeyLerpTime));
            }
        }
        
        if (gameManager.bottomPlayerDead == false)
        {
            cameras[2].rect = new Rect(0f, Mathf.Lerp(cameras[2].rect.y, 0, journeyLerpTime),
                    1f, Mathf.Lerp(cameras[2].rect.height, 1, journeyLerpTime));
            cameras[2].gameObject.transform.localPosition = Vector3.Lerp(cameras[2].transform.localPosition,
                    new Vector3(-2.25f, cameras[2].gameObject.transform.localPosition.y, -5f), Time.deltaTime);

            if(cameras[1].rect.height > 0 && gameManager.topPlayerDead == false)
            {
                cameras[0].rect = new Rect(0f, Mathf.Lerp(cameras[0].rect.y, 1, journeyLerpTime),
                        1f, Mathf.Lerp(cameras[0].rect.height, 0, journeyLerpTime));
            }
            else if (cameras[0].rect.height > 0 & gameManager.centerPlayerDead == false)
            {
                cameras[1].rect = new Rect(0f, Mathf.Lerp(cameras[1].rect.y, 1, journeyLerpTime),
                        1f, Mathf.Lerp(cameras[1].rect.height, 0, journeyLerpTime));
            }
            else if(gameManager.centerPlayerDead == true && gameManager.topPlayerDead == true)
            {
                cameras[0].rect = new Rect(0f, Mathf.Lerp(cameras[0].rect.y, 1, journeyLerpTime),
                        1f, Mathf.Lerp(cameras[0].rect.height, 0, journeyLerpTime));
                cameras[1].rect = new Rect(0f, Mathf.Lerp(cameras[1].rect.y, 1, journeyLerpTime),
                        1f, Mathf.Lerp(cameras[1].rect.height, 0, journeyLerpTime));
            }
        }

        yield return null;
    }

    //screen merge from three to two players
    IEnumerator MergeToDouble()
    {
        // Only the first dead flag found, checked in top, center, bottom order, gets handled. The
        // two survivors ease toward half-height strips at y 0.5 and y 0 and back to x -3, z -8,
        // while the dead camera's height shrinks to 0.
        float journeyDoubleLerpTime = doubleLerpTime / totalLerpTime;

        if (gameManager.topPlayerDead == true)
        {
            cameras[1].rect = new Rect(0f, Mathf.Lerp(cameras[1].rect.y, .5f, journeyDoubleLerpTime),
                    1f, Mathf.Lerp(cameras[1].rect.height, .5f, journeyDoubleLerpTime));
            cameras[1].gameObject.transform.localPosition = Vector3.Lerp(cameras[1].transform.localPosition,
                    new Vector3(-3f, cameras[1].gameObject.transform.localPosition.y, -8f), Time.deltaTime);

            cameras[2].rect = new Rect(0f, Mathf.Lerp(cameras[2].rect.y, 0, journeyDoubleLerpTime),
                    1f, Mathf.Lerp(cameras[2].rect.height, .5f, journeyDoubleLerpTime));
            cameras[2].gameObject.transform.localPosition = Vector3.Lerp(cameras[2].transform.localPosition,
                    new Vector3(-3f, cameras[2].gameObject.transform.localPosition.y, -8f), Time.deltaTime);

            // Here the dead camera collapses toward the top edge; in the center case it collapses
            // toward y 0.5, and in the bottom case toward y 0.
            cameras[0].rect = new Rect(0f, Mathf.Lerp(cameras[0].rect.y, 1f, journeyDoubleLerpTime),
                    1f, Mathf.Lerp(cameras[0].rect.height, 0, journeyDoubleLerpTime));
        }
        else if(gameManager.centerPlayerDead == true)
        {
            cameras[0].rect = new Rect(0f, Mathf.Lerp(cameras[0].rect.y, .5f, journeyDoubleLerpTime),
                    1f, Mathf.Lerp(cameras[0].rect.height, .5f, journeyDoubleLerpTime));
            cameras[0].gameObject.transform.localPosition = Vector3.Lerp(cameras[0].transform.localPosition,
                    new Vector3(-3f, cameras[0].gameObject.transform.localPosition.y, -8f), Time.deltaTime);

            cameras[2].rect = new Rect(0f, Mathf.Lerp(cameras[2].rect.y, 0, journeyDoubleLerpTime),
                    1f, Mathf.Lerp(cameras[2].rect.height, .5f, journeyDoubleLerpTime));
            cameras[2].gameObject.transform.localPosition = Vector3.Lerp(cameras[2].transform.localPosition,
                    new Vector3(-3f, cameras[2].gameObject.transform.localPosition.y, -8f), Time.deltaTime);

            cameras[1].rect = new Rect(0f, Mathf.Lerp(cameras[1].rect.y, .5f, journeyDoubleLerpTime),
                    1f, Mathf.Lerp(cameras[1].rect.height, 0, journeyDoubleLerpTime));
        }
        else if (gameManager.bottomPlayerDead == true)
        {
            cameras[0].rect = new Rect(0f, Mathf.Lerp(cameras[0].rect.y, .5f, journeyDoubleLerpTime),
                    1f, Mathf.Lerp(cameras[0].rect.height, .5f, journeyDoubleLerpTime));
            cameras[0].gameObject.transform.localPosition = Vector3.Lerp(cameras[0].transform.localPosition,
                    new Vector3(-3f, cameras[0].gameObject.transform.localPosition.y, -8f), Time.deltaTime);

            cameras[1].rect = new Rect(0f, Mathf.Lerp(cameras[1].rect.y, 0, journeyDoubleLerpTime),
                    1f, Mathf.Lerp(cameras[1].rect.height, .5f, journeyDoubleLerpTime));
            cameras[1].gameObject.transform.localPosition = Vector3.Lerp(cameras[1].transform.localPosition,
                    new Vector3(-3f, cameras[1].gameObject.transform.localPosition.y, -8f), Time.deltaTime);

            cameras[2].rect = new Rect(0f, Mathf.Lerp(cameras[2].rect.y, 0, journeyDoubleLerpTime),
                    1f, Mathf.Lerp(cameras[2].rect.height, 0, journeyDoubleLerpTime));
        }
        
        yield return null;
    }
}
