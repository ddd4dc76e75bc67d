/*
 * Generates three parallel lanes of platform track, top, center and bottom with indices 0 to 2, as
 * the player advances. FixedUpdate adds distance from PlayerManager's speed, and each time that
 * reaches one unit, the spawn points of living lanes step forward and TrackSpawnCheck places one
 * piece per lane. Each lane runs its own state machine: a front, then middles, then an end,
 * followed by a single, a gap or a new front, driven by per-lane bools and random rolls. Gap flags
 * are shared across lanes, so a gap in one lane holds back new gaps elsewhere, and pieces hand off
 * to ObstacleManager, CoinSpawner and BackgroundSpawner.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TrackSpawner : MonoBehaviour {

    //=== Platform Lanes To Spawn ===\\
    //--- Spawn Lanes List ---\\
    public Transform[] spawnTransform;

    //--- Platform Tracks ---\\
    [Header("Platform Tracks")]
    public GameObject gapCube;
    /// <summary>
    /// Prefab pools for each piece kind. Each spawn picks one entry uniformly, so every array needs
    /// at least one entry: on an empty array Random.Range(0, 0) returns 0 and the index lookup
    /// throws.
    /// </summary>
    public GameObject[] frontPlatforms;
    public GameObject[] middlePlatforms;
    public GameObject[] endPlatforms;
    public GameObject[] singlePlatforms;

    //--- Platform Materials ---\\
    [Header("Platform Materials")]
    public Material[] frontMaterial1;
    /// <summary>
    /// Material pools are chosen by the spawned prefab's tag, and Middle1 and Middle2 select
    /// between the two middle arrays. A pool is read only when a prefab carries the matching tag.
    /// </summary>
    public Material[] middleMaterials1;
    public Material[] middleMaterials2;
    public Material[] endMaterials1;
    public Material[] singleMaterials1;
    public Material[] singleMaterials2;

    //--- Platform Bools ---\\
    bool topFrontSpawn = true;
    /// <summary>
    /// With topFrontSpawn, these form the top lane's state. Exactly one of the four is true at a
    /// time, naming the piece TrackSpawnCheck spawns next, and each Spawn coroutine hands the true
    /// flag on to the following state.
    /// </summary>
    bool topMiddleSpawn = false;
    bool topEndSpawn = false;
    bool topSingleSpawn = false;

    /// <summary>
    /// Center lane state, same scheme as the top lane, also starting on a front piece.
    /// </summary>
    bool centerFrontSpawn = true;
    bool centerMiddleSpawn = false;
    bool centerEndSpawn = false;
    bool centerSingleSpawn = false;

    /// <summary>
    /// Bottom lane state, same scheme; bottomSingleSpawn relies on the default false.
    /// </summary>
    bool bottomFrontSpawn = true;
    bool bottomMiddleSpawn = false;
    bool bottomEndSpawn = false;
    bool bottomSingleSpawn;

    //--- Track Spawn Counter ---\\
    float gameCount = 0;

    //--- Gap/Platform Check Bools ---\\
    [HideInInspector]
    public bool gapTrigger = false;
    /// <summary>
    /// Per-lane pending-gap flags, set by SpawnEnd or SpawnSingle when that lane's next piece is to
    /// be a gap. TrackSpawnCheck also requires the shared gapTrigger, and SpawnGap recomputes that
    /// as the OR of the other lanes' flags.
    /// </summary>
    [HideInInspector]
    public bool gapTopTrigger = false;
    [HideInInspector]
    public bool gapCenterTrigger = false;
    [HideInInspector]
    public bool gapBottomTrigger = false;

    /// <summary>
    /// Set by SpawnGap when a lane has just placed a gap, and cleared by that lane's next front or
    /// single. While any of these is true, SpawnEnd rolls no gap and SpawnSingle moves its lane to
    /// a front.
    /// </summary>
    [HideInInspector]
    public bool topGapActive = false;
    [HideInInspector]
    public bool centerGapActive = false;
    [HideInInspector]
    public bool bottomGapActive = false;

    //--- Spawn Ints ---\\
    public int topSpawn = 6;
    /// <summary>
    /// With topSpawn, these control the length of a middle run. Each middle ends the run when
    /// Random.Range(0, n) returns 2, a 1 in n chance with the default 6. A value of 2 or less never
    /// ends the run, since the roll then stays below 2.
    /// </summary>
    public int centerSpawn = 6;
    public int bottomSpawn = 6;

    //--- Spawner Rates ---\\
    [Header("Spawner Rates")]
    public int topSpawnRate = 6;
    /// <summary>
    /// With topSpawnRate, these split what follows an end or a gap: rolls up to half the rate lead
    /// to a single and higher rolls to a front. On an end with no active gap, a roll of 0 schedules
    /// a gap instead.
    /// </summary>
    public int centerSpawnRate = 6;
    public int bottomSpawnRate = 6;

    /// <summary>
    /// Most recent roll per lane, overwritten by each middle, end and gap decision.
    /// </summary>
    public int randomTop;
    public int randomCenter;
    public int randomBottom;

    //--- Selected Track Gets For Obstacle Spawn ---\\
    readonly GameObject[] frontSelected = new GameObject[3];
    readonly GameObject[] middleSelected = new GameObject[3];
    readonly GameObject[] endSelected = new GameObject[3];
    readonly GameObject[] singleSelected = new GameObject[3];

    //--- Script Connections ---\\
    PlayerManager playerManager;
    BackgroundSpawner backgroundSpawner;
    ObstacleManager obstacleManager;
    GameManager gameManager;
    CoinSpawner coinSpawner;

    private void Start()
    {
        // Limits only the rendering frame rate; spawning runs from FixedUpdate and follows the
        // physics timestep.
        Application.targetFrameRate = 30;

        // Collaborators are looked up once. Each must be present in the scene before the first
        // physics step, because later calls dereference them without null checks.
        playerManager = FindObjectOfType<PlayerManager>();
        backgroundSpawner = FindObjectOfType<BackgroundSpawner>();
        obstacleManager = FindObjectOfType<ObstacleManager>();
        gameManager = FindObjectOfType<GameManager>();
        coinSpawner = FindObjectOfType<CoinSpawner>();
    }

    private void FixedUpdate()
    {
        // Inside FixedUpdate, Time.deltaTime reads as the fixed step, so the distance counted per
        // call is independent of the rendering frame rate.
        TrackSpawnCounter();
    }

    //=== Track Transform Spawner With Random Range ===\\
    public void TrackSpawnCounter()
    {
        // Adds travelled distance scaled by 1/1.85 until the total reaches 1. For example,
        // playerSpeed 37 with a 0.02 s step adds 0.4 per call: 0.4, 0.8, 1.2, then the fourth call
        // spawns and resets, discarding the 0.2 overshoot.
        if (gameCount < 1)
        {
            gameCount += playerManager.playerSpeed / 1.85f * Time.deltaTime;
        }
        else
        {
            // Started first because StartCoroutine runs a coroutine up to its first yield at once.
            // The spawn points are therefore already moved when TrackSpawnCheck instantiates at
            // them.
            StartCoroutine(SpawnerTransform());

            // A dead lane is skipped here and in SpawnerTransform, so its spawn point stops and no
            // more pieces appear in it.
            if (!gameManager.topPlayerDead)
            {
                TrackSpawnCheck(0);
            }

            if (!gameManager.centerPlayerDead)
            {
                TrackSpawnCheck(1);
            }

            if (!gameManager.bottomPlayerDead)
            {
                TrackSpawnCheck(2);
            }

            // Background counters advance once per spawn tick, however many lanes are alive.
            backgroundSpawner.foregroundSpawnCount++;
            backgroundSpawner.backgroundSpawnCount++;
            backgroundSpawner.distanceSpawnCount++;

            gameCount = 0;
        }
    }

    //--- Transforms The Spawner Positions Backwards ---\\
    IEnumerator SpawnerTransform()
    {
        // Moves each living lane's spawn point along +x by that point's own localScale.x, so the
        // scale's x value is the step between consecutive pieces.
        if (!gameManager.topPlayerDead)
        {
            Vector3 newPosition = new Vector3(spawnTransform[0].transform.localScale.x, 0, 0);
            spawnTransform[0].position += newPosition;
            // The background move uses the same lane index and runs only for lanes still alive.
            StartCoroutine(backgroundSpawner.BackgroundSpawnerTransform(0));
        }

        if (!gameManager.centerPlayerDead)
        {
            Vector3 newPosition = new Vector3(spawnTransform[1].transform.localScale.x, 0, 0);
            spawnTransform[1].position += newPosition;
            StartCoroutine(backgroundSpawner.BackgroundSpawnerTransform(1));
        }

        if (!gameManager.bottomPlayerDead)
        {
            Vector3 newPosition = new Vector3(spawnTransform[2].transform.localScale.x, 0, 0);
            spawnTransform[2].position += newPosition;
            StartCoroutine(backgroundSpawner.BackgroundSpawnerTransform(2));
        }

        // All work happens before this yield, so the coroutine finishes inside the StartCoroutine
        // call.
        yield return null;
    }

    /// <summary>
    /// Spawns one piece for one lane according to its state flags. Front and middle states always
    /// spawn their piece, while end and single states spawn a gap instead only when both the shared
    /// gapTrigger and that lane's own trigger are set.
    /// </summary>
    void TrackSpawnCheck(int spawnerSelected)
    {
        switch (spawnerSelected)
        {
            case 0:
                if (topFrontSpawn)
                {
                    StartCoroutine(SpawnFront(spawnerSelected));
                }
                else if (topMiddleSpawn)
                {
                    StartCoroutine(SpawnMiddle(spawnerSelected));
                }
                else if (topEndSpawn)
                {
                    // An end is spawned unless a gap is pending for this lane. The state stays on
                    // end while the gap is placed, so SpawnGap still sees topEndSpawn and picks
                    // the state after it.
                    if (gapTrigger)
                    {
                        if (gapTopTrigger)
                            StartCoroutine(SpawnGap(spawnerSelected));
                        else
                            StartCoroutine(SpawnEnd(spawnerSelected));
                    }
                    else if (!gapTrigger)
                    {
                        StartCoroutine(SpawnEnd(spawnerSelected));
                    }
                }
                else if (topSingleSpawn)
                {
                    // When SpawnSingle has scheduled a gap, this tick places the gap, and SpawnGap
                    // then moves the lane from single to front.
                    if (gapTrigger)
                    {
                        if (gapTopTrigger)
                            StartCoroutine(SpawnGap(spawnerSelected));
                        else
                            StartCoroutine(SpawnSingle(spawnerSelected));
                    }
                    else if (!gapTrigger)
                    {
                        StartCoroutine(SpawnSingle(spawnerSelected));
                    }
                }
                break;

            // Center lane, same dispatch using the center flags.
            case 1:
                if (centerFrontSpawn)
                {
                    StartCoroutine(SpawnFront(spawnerSelected));
                }
                else if (centerMiddleSpawn)
                {
                    StartCoroutine(SpawnMiddle(spawnerSelected));
                }
                else if (centerEndSpawn)
                {
                    if (gapTrigger)
                    {
                        if (gapCenterTrigger)
                            StartCoroutine(SpawnGap(spawnerSelected));
                        else
                            StartCoroutine(SpawnEnd(spawnerSelected));
                    }
                    else if (!gapTrigger)
                    {
                        StartCoroutine(SpawnEnd(spawnerSelected));
                    }
                }
                else if (centerSingleSpawn)
                {
                    if (gapTrigger)
                    {
                        if (gapCenterTrigger)
                            StartCoroutine(SpawnGap(spawnerSelected));
                        else
                            StartCoroutine(SpawnSingle(spawnerSelected));
                    }
                    else if (!gapTrigger)
                    {
                        StartCoroutine(SpawnSingle(spawnerSelected));
                    }
                }
                break;

            // Bottom lane, same dispatch using the bottom flags.
            case 2:
                if (bottomFrontSpawn)
                {
                    StartCoroutine(SpawnFront(spawnerSelected));
                }
                else if (bottomMiddleSpawn)
                {
                    StartCoroutine(SpawnMiddle(spawnerSelected));
                }
                else if (bottomEndSpawn)
                {
                    if (gapTrigger)
                    {
                        if (gapBottomTrigger)
                            StartCoroutine(SpawnGap(spawnerSelected));
                        else
                            StartCoroutine(SpawnEnd(spawnerSelected));
                    }
                    else if (!gapTrigger)
                    {
                        StartCoroutine(SpawnEnd(spawnerSelected));
                    }
                }
                else if (bottomSingleSpawn)
                {
                    if (gapTrigger)
                    {
                        if (gapBottomTrigger)
                            StartCoroutine(SpawnGap(spawnerSelected));
                        else
                            StartCoroutine(SpawnSingle(spawnerSelected));
                    }
                    else if (!gapTrigger)
                    {
                        StartCoroutine(SpawnSingle(spawnerSelected));
                    }
                }
                break;
        }
    }

    //=== Random Front Spawn ===\\
    IEnumerator SpawnFront(int spawnerSelected)
    {
        //--- Pick Random Track To Be Spawned ---\\
        frontSelected[spawnerSelected] = Instantiate(frontPlatforms[Random.Range(0, frontPlatforms.Length)], spawnTransform[spawnerSelected].transform.position, Quaternion.Euler(0, 180f, 0));
        // Fronts are placed turned 180° about Y, while all other piece kinds keep identity
        // rotation. The name carries the lane index, as in "Front 1" for the center lane.
        frontSelected[spawnerSelected].name = "Front " + spawnerSelected;

        //--- Checks What Tag The Platform Has And Sets Material ---\\
        if (frontSelected[spawnerSelected].gameObject.tag == "Front1")
            frontSelected[spawnerSelected].GetComponent<Renderer>().material = frontMaterial1[Random.Range(0, frontMaterial1.Length)];

        //--- Checks The Selected Track Pieces Lane To Assign New Lane Layer To All Objects ---\\
        //    Assisgns All Trigger Bools And Spawn Bools ---\\
        if (spawnerSelected == 0)
        {
            // Lane layers are the lane index plus 9: 9 for top, 10 for center, 11 for bottom.
            frontSelected[spawnerSelected].layer = 9;

            // GetComponentInChildren<Transform> returns the root's own Transform, and enumerating
            // a Transform visits its direct children. Only the first level below the root is
            // relayered; deeper descendants keep the prefab's layer.
            foreach (Transform t in frontSelected[spawnerSelected].GetComponentInChildren<Transform>(true))
            {
                t.gameObject.layer = 9;
            }

            // Clears any pending or active gap for this lane and moves it to the middle state, so
            // a front is always followed by at least one middle.
            gapTopTrigger = false;
            topGapActive = false;
            topFrontSpawn = false;
            topMiddleSpawn = true;
        }
        else if (spawnerSelected == 1)
        {
            frontSelected[spawnerSelected].layer = 10;

            foreach (Transform t in frontSelected[spawnerSelected].GetComponentInChildren<Transform>(true))
            {
                t.gameObject.layer = 10;
            }

            gapCenterTrigger = false;
            centerGapActive = false;
            centerFrontSpawn = false;
            centerMiddleSpawn = true;
        }
        else if (spawnerSelected == 2)
        {
            frontSelected[spawnerSelected].layer = 11;

            foreach (Transform t in frontSelected[spawnerSelected].GetComponentInChildren<Transform>(true))
            {
                t.gameObject.layer = 11;
            }

            gapBottomTrigger = false;
            bottomFrontSpawn = false;
            bottomMiddleSpawn = true;
            bottomGapActive = false;
        }

        //--- Spawn Collectables To Selected Track ---\\
        StartCoroutine(coinSpawner.PickupSpawnCheck(spawnerSelected));

        // Pickups for this lane were requested just above, and all of the coroutine's work ends
        // before this single yield.
        yield return null;
    }

    //=== Random Middle Track Spawn ===\\
    IEnumerator SpawnMiddle(int spawnerSelected)
    {
        //--- Pick Random Track To Be Spawned ---\\
        middleSelected[spawnerSelected] = Instantiate(middlePlatforms[Random.Range(0, middlePlatforms.Length)], spawnTransform[spawnerSelected].transform.position, Quaternion.identity);
        // Middle pieces keep identity rotation, and unlike fronts and singles only the root gets
        // the lane layer.
        middleSelected[spawnerSelected].name = "Middle " + spawnerSelected;

        //--- Checks What Tag The Platform Has And Sets Material ---\\
        if (middleSelected[spawnerSelected].gameObject.tag == "Middle1")
            middleSelected[spawnerSelected].GetComponent<Renderer>().material = middleMaterials1[Random.Range(0, middleMaterials1.Length)];
        else if (middleSelected[spawnerSelected].gameObject.tag == "Middle2")
            middleSelected[spawnerSelected].GetComponent<Renderer>().material = middleMaterials2[Random.Range(0, middleMaterials2.Length)];

        //--- Checks The Selected Track Pieces Lane To Assign New Lane Layer To All Objects ---\\
        //    Spawns Obstacles In Selected Track ---\\
        if (spawnerSelected == 0)
        {
            middleSelected[spawnerSelected].layer = 9;
            
            // With the default topSpawn of 6, Random.Range(0, 6) gives 0 to 5 and only 2 switches
            // the lane to end, so middle runs average six pieces.
            randomTop = Random.Range(0, topSpawn);

            if (randomTop == 2)
            {
                topMiddleSpawn = false;
                topEndSpawn = true;
            }

            // Middles are the only pieces that request obstacles; they request no pickups.
            StartCoroutine(obstacleManager.ObstacleSpawnCheck(spawnerSelected));
        }
        else if (spawnerSelected == 1)
        {
            middleSelected[spawnerSelected].layer = 10;

            randomCenter = Random.Range(0, centerSpawn);

            if (randomCenter == 2)
            {
                centerMiddleSpawn = false;
                centerEndSpawn = true;
            }

            StartCoroutine(obstacleManager.ObstacleSpawnCheck(spawnerSelected));
        }
        else if (spawnerSelected == 2)
        {
            middleSelected[spawnerSelected].layer = 11;

            randomBottom = Random.Range(0, bottomSpawn);

            if (randomBottom == 2)
            {
                bottomMiddleSpawn = false;
                bottomEndSpawn = true;
            }

            StartCoroutine(obstacleManager.ObstacleSpawnCheck(spawnerSelected));
        }

        yield return null;
    }

    //=== Random End Spawn ===\\
    IEnumerator SpawnEnd(int spawnerSelected)
    {
        //--- Pick Random Platform To Be Spawned ---\\
        endSelected[spawnerSelected] = Instantiate(endPlatforms[Random.Range(0, endPlatforms.Length)], spawnTransform[spawnerSelected].transform.position, Quaternion.identity);
        // End pieces set only the root's layer, like middles.
        endSelected[spawnerSelected].name = "End " + spawnerSelected;

        //--- Checks What Tag The Platform Has And Sets Material ---\\
        if (endSelected[spawnerSelected].gameObject.tag == "End1")
            endSelected[spawnerSelected].GetComponent<Renderer>().material = endMaterials1[Random.Range(0, endMaterials1.Length)];

        //--- Checks The Selected Platform Lane To Assign New Lane Layer To The Object ---\\
        //    Spawns Randomly If Another Platform Or A Gap ---\\
        if (spawnerSelected == 0)
        {
            endSelected[spawnerSelected].layer = 9;

            // While any lane has an active gap, the roll starts at 1, so no new gap can be
            // scheduled. With topSpawnRate 6, rolls 1 to 3 lead to a single and 4 to 5 to a front.
            if (topGapActive || centerGapActive || bottomGapActive)
            {
                randomTop = Random.Range(1, topSpawnRate);

                if (randomTop >= 1 && randomTop <= topSpawnRate / 2)
                {
                    topEndSpawn = false;
                    topSingleSpawn = true;
                }
                else if (randomTop > topSpawnRate / 2 && randomTop <= topSpawnRate)
                {
                    topEndSpawn = false;
                    topFrontSpawn = true;
                }
            }
            else
            {
                // With no gap active anywhere, Random.Range(0, 6) gives 0 to 5. A 0 schedules a
                // gap and leaves the lane in the end state, 1 to 3 (up to 6 / 2) switch to a
                // single, and 4 to 5 switch to a front.
                randomTop = Random.Range(0, topSpawnRate);

                if (randomTop == 0)
                {
                    // Both flags are needed, because TrackSpawnCheck spawns the gap only when the
                    // shared flag and the lane's flag are both set.
                    gapTrigger = true;
                    gapTopTrigger = true;
                }
                else if (randomTop >= 1 && randomTop <= topSpawnRate / 2)
                {
                    topEndSpawn = false;
                    topSingleSpawn = true;
                }
                else if (randomTop > topSpawnRate / 2 && randomTop <= topSpawnRate)
                {
                    topEndSpawn = false;
                    topFrontSpawn = true;
                }
            }
        }
        else if (spawnerSelected == 1)
        {
            // Center and bottom lanes follow the same rolls, each with its own rate and flags.
            endSelected[spawnerSelected].layer = 10;

            if (centerGapActive || topGapActive || bottomGapActive)
            {
                randomCenter = Random.Range(1, centerSpawnRate);

                if (randomCenter >= 1 && randomCenter <= centerSpawnRate / 2)
                {
                    centerEndSpawn = false;
                    centerSingleSpawn = true;
                }
                else if (randomCenter > centerSpawnRate / 2 && randomCenter <= centerSpawnRate)
                {
                    centerEndSpawn = false;
                    centerFrontSpawn = true;
                }
            }
            else
            {
                randomCenter = Random.Range(0, centerSpawnRate);

                if (randomCenter == 0)
                {
                    gapTrigger = true;
                    gapCenterTrigger = true;
                }
                else if (randomCenter >= 1 && randomCenter <= centerSpawnRate / 2)
                {
                    centerEndSpawn = false;
                    centerSingleSpawn = true;
                }
                else if (randomCenter > centerSpawnRate / 2 && randomCenter <= centerSpawnRate)
                {
                    centerEndSpawn = false;
                    centerFrontSpawn = true;
                }
            }
        }
        else if (spawnerSelected == 2)
        {
            endSelected[spawnerSelected].layer = 11;

            if (bottomGapActive || topGapActive || centerGapActive)
            {
                randomBottom = Random.Range(1, bottomSpawnRate);

                if (randomBottom >= 1 && randomBottom <= bottomSpawnRate / 2)
                {
                    bottomEndSpawn = false;
                    bottomSingleSpawn = true;
                }
                else if (randomBottom > bottomSpawnRate / 2 && randomBottom <= bottomSpawnRate)
                {
                    bottomEndSpawn = false;
                    bottomFrontSpawn = true;
                }
            }
            else
            {
                randomBottom = Random.Range(0, bottomSpawnRate);

                if (randomBottom == 0)
                {
                    gapTrigger = true;
                    gapBottomTrigger = true;
                }
                else if (randomBottom >= 1 && randomBottom <= bottomSpawnRate / 2)
                {
                    bottomEndSpawn = false;
                    bottomSingleSpawn = true;
                }
                else if (randomBottom > bottomSpawnRate / 2 && randomBottom <= bottomSpawnRate)
                {
                    bottomEndSpawn = false;
                    bottomFrontSpawn = true;
                }
            }
        }

        //--- Spawn Collectables To Selected Track ---\\
        StartCoroutine(coinSpawner.PickupSpawnCheck(spawnerSelected));

        // Ends also request pickups for their lane, just before this yield.
        yield return null;
    }

    //=== Random Gap Spawn ===\\
    public IEnumerator SpawnGap(int spawnerSelected)
    {
        //--- Pick Gap To Be Spawned And Assign Layer ---\\
        GameObject gapSelected = Instantiate(gapCube, spawnTransform[spawnerSelected].transform.position, Quaternion.identity);
        // The gap takes its lane layer directly as the index plus 9, matching the per-lane
        // constants used in the other spawns.
        gapSelected.name = "Gap " + spawnerSelected;
        gapSelected.layer = spawnerSelected + 9;

        if (spawnerSelected == 0)
        {
            //--- Chances For Next Platform Spawn ---\\ 
            topGapActive = true;

            // Reached from either the end or the single state. From end, Random.Range(0, 6) gives
            // 0 to 5: 0 to 3 lead to a single and 4 to 5 to a front, four chances in six against
            // three after a plain end roll. From single, the lane always moves to a front.
            if (topEndSpawn)
            {
                randomTop = Random.Range(0, topSpawnRate);

                if (randomTop >= 0 && randomTop <= topSpawnRate / 2)
                {
                    topEndSpawn = false;
                    topSingleSpawn = true;
                }
                else if (randomTop > topSpawnRate / 2 && randomTop <= topSpawnRate)
                {
                    topEndSpawn = false;
                    topFrontSpawn = true;
                }
            }
            else if (topSingleSpawn)
            {
                topSingleSpawn = false;
                topFrontSpawn = true;
            }

            //--- Reset Triggers ---\\
            gapTrigger = gapCenterTrigger || gapBottomTrigger;
            // The shared gapTrigger above is rebuilt from the other lanes' pending flags so their
            // scheduled gaps survive; only this lane's own flag is then cleared.
            gapTopTrigger = false;
        }
        else if (spawnerSelected == 1)
        {
            //--- Chances For Next Platform Spawn ---\\ 
            centerGapActive = true;

            if (centerEndSpawn)
            {
                randomCenter = Random.Range(0, centerSpawnRate);

                if (randomCenter >= 0 && randomCenter <= centerSpawnRate / 2)
                {
                    centerEndSpawn = false;
                    centerSingleSpawn = true;
                }
                else if (randomCenter > centerSpawnRate / 2 && randomCenter <= centerSpawnRate)
                {
                    centerEndSpawn = false;
                    centerFrontSpawn = true;
                }
            }
            else if (centerSingleSpawn)
            {
                centerSingleSpawn = false;
                centerFrontSpawn = true;
            }

            //--- Reset Triggers ---\\
            gapTrigger = gapTopTrigger || gapBottomTrigger;
            gapCenterTrigger = false;
        }
        else if (spawnerSelected == 2)
        {
            //--- Chances For Next Platform Spawn ---\\ 
            bottomGapActive = true;

            if (bottomEndSpawn)
            {
                randomBottom = Random.Range(0, bottomSpawnRate);

                if (randomBottom >= 0 && randomBottom <= bottomSpawnRate / 2)
                {
                    bottomEndSpawn = false;
                    bottomSingleSpawn = true;
                }
                else if (randomBottom > bottomSpawnRate / 2 && randomBottom <= bottomSpawnRate)
                {
                    bottomEndSpawn = false;
                    bottomFrontSpawn = true;
                }
            }
            else if (bottomSingleSpawn)
            {
                bottomSingleSpawn = false;
                bottomFrontSpawn = true;
            }

            //--- Reset Triggers ---\\
            gapTrigger = gapTopTrigger || gapCenterTrigger;
            gapBottomTrigger = false;
        }

        // Gaps request neither obstacles nor pickups.
        yield return null;
    }


    /// <summary>
    /// Places a single piece, relayers it and its direct children, and clears the lane's active
    /// gap. If another lane still has an active gap, the lane moves to a front. Otherwise the lane
    /// stays single and a gap is scheduled for the next tick.
    /// </summary>
    IEnumerator SpawnSingle(int spawnerSelected)
    {
        //--- Pick Random Platform To Be Spawned ---\\
        singleSelected[spawnerSelected] = Instantiate(singlePlatforms[Random.Range(0, singlePlatforms.Length)], spawnTransform[spawnerSelected].transform.position, Quaternion.identity);
        singleSelected[spawnerSelected].name = "Single " + spawnerSelected;

        //--- Checks What Tag The Platform Has And Sets Material ---\\
        if (singleSelected[spawnerSelected].gameObject.tag == "Single1")
            singleSelected[spawnerSelected].GetComponent<Renderer>().material = singleMaterials1[Random.Range(0, singleMaterials1.Length)];

        //--- Checks The Selected Track Pieces Lane To Assign New Lane Layer To All Objects ---\\
        //    Spawns Randomly If Another Platform Or A Gap ---\\
        if (spawnerSelected == 0)
        {
            singleSelected[spawnerSelected].layer = 9;

            foreach (Transform t in singleSelected[spawnerSelected].GetComponentInChildren<Transform>(true))
            {
                t.gameObject.layer = 9;
            }

            // Cleared before the check below, so only the other lanes' gaps decide whether this
            // single is followed by a gap.
            topGapActive = false;

            if (centerGapActive || bottomGapActive)
            {
                topSingleSpawn = false;
                topFrontSpawn = true;
            }
            else
            {
                // The state stays single, so the next tick spawns the gap and SpawnGap then moves
                // the lane to a front.
                gapTrigger = true;
                gapTopTrigger = true;
            }
        }
        else if (spawnerSelected == 1)
        {
            singleSelected[spawnerSelected].layer = 10;

            foreach (Transform t in singleSelected[spawnerSelected].GetComponentInChildren<Transform>(true))
            {
                t.gameObject.layer = 10;
            }

            centerGapActive = false;

            if (topGapActive || bottomGapActive)
            {
                centerSingleSpawn = false;
                centerFrontSpawn = true;
            }
            else
            {
                gapTrigger = true;
                gapCenterTrigger = true;
            }
        }
        else if (spawnerSelected == 2)
        {
            singleSelected[spawnerSelected].layer = 11;

            foreach (Transform t in singleSelected[spawnerSelected].GetComponentInChildren<Transform>(true))
            {
                t.gameObject.layer = 11;
            }

            bottomGapActive = false;

            if (topGapActive || centerGapActive)
            {
                bottomSingleSpawn = false;
                bottomFrontSpawn = true;
            }
            else
            {
                gapTrigger = true;
                gapBottomTrigger = true;
            }
        }

        //--- Spawn Collectables To Selected Track ---\\
        StartCoroutine(coinSpawner.PickupSpawnCheck(spawnerSelected));

        // Singles also request pickups for their lane, just before this yield.
        yield return null;
    }

    //--- Random Generator ---\\
    public struct Range
    {
        /// <summary>
        /// Inclusive bounds; range is the count of integers covered, so min 1 and max 3 give 3.
        /// </summary>
        public int min, max;
        public int range { get { return max - min + 1; } }
        public Range(int aMin, int aMax)
        {
            min = aMin;
            max = aMax;
        }
    }

    /// <summary>
    /// Picks one integer uniformly from the union of the given inclusive ranges. It draws a
    /// position across their combined size and walks the ranges until the position falls inside
    /// one. For example, with (1,3) and (7,8) the total is 5; a draw of 3 passes the first range (3
    /// &lt; 3 fails, leaving 0) and returns 7 + 0 = 7.
    /// </summary>
    public static int RandomValueFromRanges(params Range[] ranges)
    {
        if (ranges.Length == 0) return 0;
        int totalRange = 0;
        foreach (Range r in ranges) totalRange += r.range;
        // Random.Range with int arguments excludes the upper bound, so draws run from 0 to
        // totalRange - 1.
        int random = Random.Range(0, totalRange);
        foreach (Range r in ranges)
        {
            if (random < r.range) return r.min + random;
            random -= r.range;
        }
        // Reached only if the walk passes every range, which the total above rules out when every
        // range count is positive.
        throw new System.Exception("This should never happen");
    }
}
