/*
 * Spawns the world's obstacles and collectables in rows along z around the player, and removes
 * them again. PlantTrees picks the season's obstacle array and calls InitializeObstacles.
 * InitializeObstacles destroys everything tracked in instantiatedObstacles, plants rows of prefabs
 * from just behind the player to plantDistance ahead, then scatters collectables ahead.
 * InitializeTutorial and SpawnTutorialCollectable use the same list and the player found in Awake,
 * so Awake must run first. Each obstacle gets its row anchor and spawn bounds through
 * InfiniteObstacle, which also disables it when it lands near the player or on water.
 */
using System.Collections.Generic;
using Random = UnityEngine.Random;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ObstaclePooler : MonoBehaviour
{
    /// <summary>
    /// The player's x at Awake; the tutorial collectable is placed on this x, not the player's
    /// current x.
    /// </summary>
    private float xOrigin;
    public Obstacle[] obstacles;
    private Obstacle[] SummerObstacles;
    public Obstacle[] FallObstacles;
    public Obstacle[] WinterObstacles;
    private GameObject player;
    public int plantDistance = 180;
    public float reUseDistance = 40;
    public float spawnWidth = 80;
    public float rowSeparation = 15;
    public int rowDensity = 5;
    public int obstacleDensity = 20;
    public GameObject collectable;
    public GameObject tutorialCollectable;

    private List<GameObject> instantiatedObstacles;

    [System.Serializable]
    public class Obstacle
    {
        public GameObject prefab;
        public float spawnHeight;
    }

    private void Awake()
    {
        // Requires an object tagged Player when Awake runs; every spawn method reads its
        // transform.
        player = GameObject.FindGameObjectWithTag("Player");
        // The Inspector array is copied into its own array and kept as the summer set, because
        // PlantTrees reassigns obstacles and would otherwise lose it.
        SummerObstacles = new Obstacle[obstacles.Length];
        System.Array.Copy(obstacles, SummerObstacles, obstacles.Length);
        instantiatedObstacles = new List<GameObject>();
        xOrigin = player.transform.position.x;
    }

    // Start is called before the first frame update
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    private void PlaceRow(int z)
    {
        for(int i = 0; i < rowDensity; i++)
        {
            SelectObstacle();
        }
    }

    public void PlantTrees(SavedGame.SEASON season)
    {
        // Every branch ends in InitializeObstacles, and any value other than the three named
        // seasons falls back to summer.
        switch (season)
        {
            case SavedGame.SEASON.summer:
                obstacles = SummerObstacles;
                InitializeObstacles();
                break;
            case SavedGame.SEASON.fall:
                obstacles = FallObstacles;
                InitializeObstacles();
                break;
            case SavedGame.SEASON.winter:
                obstacles = WinterObstacles;
                InitializeObstacles();
                break;
            default:
                obstacles = SummerObstacles;
                InitializeObstacles();
                break;
        }
    }

    private void InitializeObstacles()
    {
        // Removes the previous layout first, so a repeat call replaces it rather than adding to
        // it.
        ClearObstacles();
        // Example: with player z 100, reUseDistance 40, plantDistance 180 and rowSeparation 15,
        // rows fall at z 60, 75 … 225, which is 12 rows of rowDensity obstacles each.
        int z = (int) (player.transform.position.z - reUseDistance);
        int maxZ = (plantDistance + z);

        while(z < maxZ)
        {
            for (int i = 0; i < rowDensity; i++)
            {
                // The integer Range excludes its max, so idx is a valid index, but the active
                // array must hold at least one entry.
                int idx = Random.Range(0, obstacles.Length);
                // x is a float within plus or minus spawnWidth of the player. The z jitter is the
                // integer Range(-3, 3), so it runs from -3 to 2.
                Vector3 loc = new Vector3(player.transform.position.x + UnityEngine.Random.Range(-spawnWidth, spawnWidth),
                    obstacles[idx].spawnHeight, z + UnityEngine.Random.Range(-3, 3));
                GameObject g = Instantiate(obstacles[idx].prefab, loc, Quaternion.identity);
                instantiatedObstacles.Add(g);
                // The prefab needs an InfiniteObstacle on itself or a child. Its anchor is the
                // row's z before the jitter.
                g.GetComponentInChildren<InfiniteObstacle>().SetAnchor(z);
                g.GetComponentInChildren<InfiniteObstacle>().UpdateSpawnStats(plantDistance, spawnWidth, 0.8f, 1.2f);

                //Check distance from player

                if (Mathf.Abs(loc.x - player.transform.position.x) < 15)
                {
                    // Obstacles inside a box 15 wide on x and 25 on z around the player are
                    // disabled, so the run does not start inside one; both tests must pass.
                    if (Mathf.Abs(loc.z - player.transform.position.z) < 25)
                    {
                        g.GetComponentInChildren<InfiniteObstacle>().DisableObstacle();
                    }
                }

                //Check distance from water
                RaycastHit hit;
                // The ray starts 4 above the spawn point and reaches 8 down, so it finds surfaces
                // within 4 above or below spawnHeight. Only the first collider hit is tested for
                // the Water tag.
                Vector3 originPos = new Vector3(loc.x, loc.y + 4, loc.z);

                if(Physics.Raycast(originPos, Vector3.down, out hit, 8))
                {
                    if(hit.collider.gameObject.tag == "Water")
                    {
                        g.GetComponentInChildren<InfiniteObstacle>().DisableObstacle();
                    }
                }
            }
            // The cast truncates, so a rowSeparation below 1 would leave z unchanged and the loop
            // would not end.
            z += (int) rowSeparation;
        }

        // Collectables start at the player's own z, not reUseDistance behind. With z 100 and
        // plantDistance 180, maxZ is 270.
        maxZ = ((int) player.transform.position.z + plantDistance) - 10;
        z = (int) player.transform.position.z;
        while(z < maxZ)
        {
            // z advances before each spawn, so collectables land at 120, 140 … 280 in the example.
            // The last one passes maxZ because the test comes before the step. obstacleDensity
            // must be positive.
            z += obstacleDensity;
            // Collectables stay in the middle third of the obstacle band, at integer heights 6 to
            // 35 with a z jitter of -5 to 4.
            Vector3 loc = new Vector3(player.transform.position.x + UnityEngine.Random.Range(-spawnWidth/3, spawnWidth/3),
                Random.Range(6, 36), z + UnityEngine.Random.Range(-5, 5));
            GameObject g = Instantiate(collectable, loc, Quaternion.identity);
            instantiatedObstacles.Add(g);
        }

        
    }

    private GameObject SelectObstacle()
    {
        return null;

    }

    /// <summary>
    /// Collectables are destroyed too, since they share this list.
    /// </summary>
    private void ClearObstacles()
    {
        for(int i = 0; i < instantiatedObstacles.Count; i ++)
        {
            Destroy(instantiatedObstacles[i]);
        }
        instantiatedObstacles.Clear();
    }

    public void InitializeTutorial()
    {
        Debug.Log("Tutorial Initializing");
        ClearObstacles();
        // Uses the same row layout as InitializeObstacles, but spawns no collectables and skips
        // the player-proximity check.
        int z = (int)(player.transform.position.z - reUseDistance);
        int maxZ = (plantDistance + z);

        while (z < maxZ)
        {
            for (int i = 0; i < rowDensity; i++)
            {
                // Picks only from the first eight entries of whatever array obstacles holds now,
                // so that array needs at least eight entries.
                int idx = Random.Range(0, 8);

                //Left
                Vector3 loc = new Vector3(player.transform.position.x + UnityEngine.Random.Range(-spawnWidth, -40), obstacles[idx].spawnHeight, z + UnityEngine.Random.Range(-3, 3));
                
                //Right
                Vector3 loc2 = new Vector3(player.transform.position.x + UnityEngine.Random.Range(40, spawnWidth), obstacles[idx].spawnHeight, z + UnityEngine.Random.Range(-3, 3));

                // The same prefab is spawned on both sides of the player: the left copy 40 to
                // spawnWidth to the left, the right copy 40 to spawnWidth to the right. This
                // leaves a lane 80 wide with no obstacles.
                GameObject g = Instantiate(obstacles[idx].prefab, loc, Quaternion.identity);
                GameObject g2 = Instantiate(obstacles[idx].prefab, loc2, Quaternion.identity);

                instantiatedObstacles.Add(g);
                instantiatedObstacles.Add(g2);

                g.GetComponentInChildren<InfiniteObstacle>().SetAnchor(z);
                g.GetComponentInChildren<InfiniteObstacle>().UpdateSpawnStats(plantDistance, spawnWidth, 0.8f, 1.2f);
                // SIDE tells each copy which side of the lane it belongs to.
                g.GetComponentInChildren<InfiniteObstacle>().SetTutorialObstacle(InfiniteObstacle.SIDE.left);

                g2.GetComponentInChildren<InfiniteObstacle>().SetAnchor(z);
                g2.GetComponentInChildren<InfiniteObstacle>().UpdateSpawnStats(plantDistance, spawnWidth, 0.8f, 1.2f);
                g2.GetComponentInChildren<InfiniteObstacle>().SetTutorialObstacle(InfiniteObstacle.SIDE.right);

                //Check distance from water
                RaycastHit hit;
                Vector3 originPos = new Vector3(loc.x, loc.y + 4, loc.z);

                if (Physics.Raycast(originPos, Vector3.down, out hit, 8))
                {
                    if (hit.collider.gameObject.tag == "Water")
                    {
                        g.GetComponentInChildren<InfiniteObstacle>().DisableObstacle();
                    }
                }

                // The right copy gets its own water test from its own position.
                Vector3 originPos2 = new Vector3(loc2.x, loc2.y + 4, loc2.z);

                if (Physics.Raycast(originPos2, Vector3.down, out hit, 8))
                {
                    if (hit.collider.gameObject.tag == "Water")
                    {
                        g2.GetComponentInChildren<InfiniteObstacle>().DisableObstacle();
                    }
                }
            }
            z += (int)rowSeparation;
        }
    }

    public void SpawnTutorialCollectable()
    {
        // A single collectable goes at the far end of the planted span, at height 20 on xOrigin.
        int maxZ = ((int)player.transform.position.z + plantDistance) - 10;

        Vector3 loc = new Vector3(xOrigin,
            20, maxZ);

        GameObject g = Instantiate(tutorialCollectable, loc, Quaternion.identity);
        instantiatedObstacles.Add(g);
        // The prefab needs a CollectableScript on itself or a child.
        g.GetComponentInChildren<CollectableScript>().SetTutorial(xOrigin);
    }

    public void SpawnMultipleTutorialCollectables()
    {

    }
}
