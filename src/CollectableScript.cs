/*
 * Runs one collectable pickup that is recycled ahead of the player. Touching its trigger plays a
 * sound and credits score or tutorial points plus energy. It also disables the collider and starts
 * a shrink animation that Update plays out. Once the player is more than reUseDistance past it and
 * it is not shrinking, ReUse moves its parent to a new random spot ahead, restores scale and
 * collider, and refreshes any tutorial text. Start must run first, because it caches the player,
 * the controllers and the pooler's spacing values.
 */
using UnityEngine;

public class CollectableScript : MonoBehaviour
{


    AudioSource audioSource;
    private bool shrink;
    private Vector3 originalScale;
    private float lerpTime;

    private Transform player;
    private AvianPlayerController playerController;
    private ObstaclePooler pooler;

    public float minHeight = 6;
    public float maxHeight = 36;
    private float spawnWidth;
    private float plantDistance;
    private float reUseDistance;

    
    private GameControl gameControl;

    private SphereCollider sphereCol;

    private EnergyControl energy;

    public tutorialCollect tutorialCollect;
    private bool tutorialMode;
    private float xAnchor;

    // Use this for initialization
    void Start()
    {
        // The sound comes from the parent, and ReUse also moves the parent, so this object is
        // expected to sit under one.
        audioSource = transform.parent.GetComponent<AudioSource>();
        originalScale = transform.localScale;
        player = GameObject.FindGameObjectWithTag("Player").transform;
        gameControl = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControl>();
        playerController = player.gameObject.GetComponent<AvianPlayerController>(); 
        pooler = GameObject.Find("ObjectPooler").GetComponent<ObstaclePooler>();
        spawnWidth = pooler.spawnWidth;
        plantDistance = pooler.plantDistance;
        reUseDistance = pooler.reUseDistance;

        sphereCol = GetComponent<SphereCollider>();
        energy = playerController.energy;
        
        tutorialCollect = GetComponentInChildren<tutorialCollect>();
    }

    // Update is called once per frame
    void Update()
    {
        // Compares only z, so sideways distance never triggers recycling; the shrink check keeps a
        // just-collected item from jumping away mid-animation.
        if (player.position.z - reUseDistance > transform.position.z && !shrink)
        {
            ReUse();
        }

        if (shrink)
        {
            if (transform.localScale.x >= originalScale.x * 0.1f)
            {
                lerpTime += Time.deltaTime;
                // Multiplying by 3 makes the shrink reach 10% of the original scale after about a
                // third of a second; Lerp clamps, so later frames hold at 10%.
                transform.localScale = Vector3.Lerp(originalScale, originalScale * 0.1f, lerpTime * 3);
            }
        }
        // Shrinking ends at or below 11% of the original width, just above the 10% target, so the
        // end is reached despite float error.
        if (transform.localScale.x <= originalScale.x * 0.11f)
        {
            shrink = false;
        }
    }

    public void SetTutorial(float x)
    {
        tutorialMode = true;
        xAnchor = x;
    }

    /// <summary>
    /// Any trigger contact counts as a pickup; disabling the collider at once stops further trigger
    /// events until ReUse turns it back on.
    /// </summary>
    private void OnTriggerEnter(Collider col)
    {
        
        shrink = true;
        sphereCol.enabled = false;
        lerpTime = 0;
        audioSource.Play();

        playerController.CollectedItem();
        if (!tutorialMode)
        {
            gameControl.AddScore();
        }
        else
        {
            player.GetComponent<AvianPlayerController>().AddTutorialPoints();
        }

        energy.AddEnergy();

        if(tutorialCollect != null)
        {
            playerController.AlertText("Good!");
        }
    }

    public void ReUse()
    {
        bool clear = false;
        Vector3 newPosition = new Vector3();

        if (!tutorialMode)
        {
            // Keeps drawing spots until CheckPlacement passes: within a third of spawnWidth either
            // side of the player, plantDistance ahead plus an integer jitter of -2 to 1 (the int
            // Range excludes its upper end).
            while (!clear)
            {
                newPosition = new Vector3(player.position.x + Random.Range(-spawnWidth / 3, spawnWidth / 3),
                         Random.Range(minHeight, maxHeight),
                         player.position.z + plantDistance + Random.Range(-2, 2));

                clear = CheckPlacement(newPosition);
            }
        }
        else
        {
            // Tutorial mode draws one spot within 19 units of the anchor x set by SetTutorial, and
            // 0 to 19 units nearer than plantDistance.
            newPosition = new Vector3(xAnchor + Random.Range(-19f, 19f),
                         Random.Range(minHeight, maxHeight),
                         player.position.z + plantDistance - Random.Range(0, 20));
            clear = CheckPlacement(newPosition);
        }

        sphereCol.enabled = true;
        // The parent is moved, and the scale and collider are reset together, so a recycled item
        // is full size and collectable again.
        transform.parent.position = newPosition;
        transform.localScale = originalScale;
        if (tutorialCollect != null)
        {
            tutorialCollect.UpdateDisplayText();
        }
    }

    /// <summary>
    /// Casts rays 6 units sideways from the candidate point and rejects the spot if any ray hits a
    /// collider.
    /// </summary>
    private bool CheckPlacement(Vector3 pos)
    {
        float checkDistance = 6;
        if (Physics.Raycast(pos, Vector3.left, checkDistance) || Physics.Raycast(pos, Vector3.right, checkDistance) ||
            Physics.Raycast(pos, Vector3.right, checkDistance) || Physics.Raycast(pos, Vector3.right, checkDistance))
        {
            Debug.Log(name + "  collectable impacted on re-use, recycle");
            return false;
        }
        return true;
    }
}
