/*
 * Spawns scenery in three depth bands (foreground, background and distance) at three spawn points,
 * checking public counters on every physics step. When a band's counter reaches its threshold, it
 * spawns one random prefab at each point with a per-band offset and resets that counter to 0. This
 * class only ever resets the counters, so another round happens only when something raises them
 * again. All counters start at their thresholds, so every band spawns on the first FixedUpdate;
 * the foreground does so only with its 1 in 10 chance per point.
 */
using System.Collections;
using UnityEngine;

public class BackgroundSpawner : MonoBehaviour // Controls new spawn of assets at defined time and forces assets behind the player and in the foreground.
{
    /// <summary>
    /// Exactly three spawn points are used below, indexed 0 to 2; each one's local X scale also
    /// serves as the length of one track piece.
    /// </summary>
    public Transform[] backgroundTransform = new Transform[3]; // Tranform for the Track Space.
    private int randomSpawnValue; // After spawn counter reaches max for environment spawners creates a random value between 0 and 10
                                  // when 5 it will spawn a foreground asset.

    public GameObject[] foregroundPlatforms; // Available foreground assets from the Resources folder.
    [Header("Foreground Platforms")]
    private GameObject[] foregroundSelected = new GameObject[3]; // Assets that are actually spawned from the arrays above
                                                                 // This alows one reference to be used instead of individual ones.

    public GameObject[] backgroundPlatforms; // Available background assets from the resource folder.
    [Header("Background Platforms")]
    private GameObject[] backgroundSelected = new GameObject[3]; // Assets actuatlly spawned from the arrays above

    public GameObject[] distancePlatforms; // Available distance assets from the resource folder.
    [Header("Distance Platforms")]
    private GameObject[] distanceSelected = new GameObject[3]; // Assets actuatlly spawned from the arrays above

    [Header("Platform Materials")] // Materials that can be set on individual assets if needed.
    public Material[] foregroundMaterials;
    public Material[] backgroundMaterials;
    public Material[] distanceMaterials;

    [HideInInspector]
    public int foregroundSpawnCount = 5; // Current spawn different don't chnage in editor.
    [HideInInspector]
    public int backgroundSpawnCount = 6; // Current spawn different don't chnage in editor.
    [HideInInspector]
    public int distanceSpawnCount = 12; // Current spawn different don't chnage in editor.

    private TrackSpawner trackSpawner;

    private void Start()
    {
        trackSpawner = FindObjectOfType<TrackSpawner>();
    }

    private void FixedUpdate()
    {
        BackgroundSpawnCounter();
    }

    void BackgroundSpawnCounter()
    {
        // Any value of 1 or more starts a round, so the foreground reacts to the first increase
        // after a reset.
        if (foregroundSpawnCount >= 1)
        {
            ForegroundSpawnCheck(0); //Spawns foreground assets when spawn counter is reached.
            ForegroundSpawnCheck(1);
            ForegroundSpawnCheck(2);
            foregroundSpawnCount = 0;
        }

        if (backgroundSpawnCount >= 6)
        { 
            StartCoroutine(BackgroundSpawn(0)); //Backgroud spawn in a specific order to match track spawn.
            StartCoroutine(BackgroundSpawn(1));
            StartCoroutine(BackgroundSpawn(2));
            backgroundSpawnCount = 0;
        }

        // Unlike the other two bands, this needs exactly 12; a counter that moves past 12 without
        // landing on it never triggers distance spawns.
        if(distanceSpawnCount == 12)
        {
            StartCoroutine(DistanceSpawn(0)); // Backgroud spawn in a specific order matches track spawn.
            StartCoroutine(DistanceSpawn(1));
            StartCoroutine(DistanceSpawn(2));
            distanceSpawnCount = 0;
        }
    }

    public IEnumerator BackgroundSpawnerTransform(int spawnerSelected) // Moves the backgroud spawner like the track mover.
    {
        // Example: a spawn point with a local X scale of 24 moves 24 units along world X, one
        // asset length ahead. All the work happens before the single yield, so the move is done as
        // soon as StartCoroutine returns.
        Vector3 localTopOffset = new Vector3(backgroundTransform[spawnerSelected].transform.localScale.x, 0, 0); // Needs the start of the duration of asset as a point of refence.

        backgroundTransform[spawnerSelected].position += localTopOffset; // The refence point is used to add the length of an asset on the track.

        yield return null;
    }

    public void ForegroundSpawnCheck(int spawnerSelected)
    {
        // The int overload leaves out the upper bound, so the values run from 0 to 9.
        randomSpawnValue = Random.Range(0, 10); // This makes sure that the spawners have an inconsistency.

        if (randomSpawnValue == 5) // Will generate a number but the chances of a foreground spawned are 1 in 10 per spawner.
        {
            StartCoroutine(ForegroundSpawn(spawnerSelected));
        }
    }

    IEnumerator ForegroundSpawn(int spawnerSelected) // Foreground assests are spawn in this coroutine to allow it not to interefer with the track.
    {
        // Random.Range never returns the array length, so every prefab can be picked, but the
        // array must not be empty or the index fails.
        foregroundSelected[spawnerSelected] = Instantiate(foregroundPlatforms[Random.Range(0, foregroundPlatforms.Length)], backgroundTransform[spawnerSelected].transform.position + new Vector3(0, 1f, -9.25f), Quaternion.identity); // Creates a random sequencing of foreground assets with offset for layout.
        // Spawn points 0, 1 and 2 put their objects on layers 9, 10 and 11.
        foregroundSelected[spawnerSelected].layer = spawnerSelected + 9; // Puts the asset on its lane's layer.
        // Only prefabs tagged Front1 get a random material, and they need a Renderer on their root
        // object.
        if (foregroundSelected[spawnerSelected].gameObject.tag == "Front1")
        {
            foregroundSelected[spawnerSelected].GetComponent<Renderer>().material = foregroundMaterials[Random.Range(0, foregroundMaterials.Length)]; // Creates a random material on an asset.
        }
        yield return null;
    }

    IEnumerator BackgroundSpawn(int spawnerSelected) // Only spawns background asset.
    {
        // Only the latest instance for each point is kept in backgroundSelected; earlier instances
        // stay in the scene and this class does not touch them again.
        backgroundSelected[spawnerSelected] = Instantiate(backgroundPlatforms[Random.Range(0, backgroundPlatforms.Length)], backgroundTransform[spawnerSelected].transform.position, Quaternion.Euler(0, 180, 0)); // Picks a spawner selection, asset and rotates it to face the player.
        backgroundSelected[spawnerSelected].layer = spawnerSelected + 9;

        yield return null;
    }

    IEnumerator DistanceSpawn(int spawnerSelected) // Assets that spawn far away from the player.
    {
        // Distance assets sit 24.5 units further along X and 20 units deeper in Z than the spawn
        // point, with no rotation.
        distanceSelected[spawnerSelected] = Instantiate(distancePlatforms[Random.Range(0, distancePlatforms.Length)], backgroundTransform[spawnerSelected].transform.position + new Vector3(24.5f, 0, 20), Quaternion.identity); // Uses a preset offset to match the track.
        distanceSelected[spawnerSelected].layer = spawnerSelected + 9;
        if (distanceSelected[spawnerSelected].gameObject.tag == "Back2")
        {
            distanceSelected[spawnerSelected].GetComponent<Renderer>().material = distanceMaterials[Random.Range(0, distanceMaterials.Length)]; // Creats a random material attached to atsset if needed.
        }
        yield return null;
    }
}
