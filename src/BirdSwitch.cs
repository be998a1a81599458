/*
 * Swaps the player's bird model for this switch's prefab. LoadBird shows a loading label, waits a
 * frame, destroys the current model and creates the new one under the same parent. It then hands
 * the new model, its Animator and its pitch offset to AvianPlayerController. Finally it places the
 * perch platform and the player collider from this switch's values or from the defaults set in
 * Awake, and records the choice with GameControl.
 */
using UnityEngine;
using System.Collections;

public class BirdSwitch : MonoBehaviour
{
    #region Variables
    public GameObject birdPrefab;
    private GameObject platform;
    private Transform colliderTransform;

    // visuals
    public Vector3 BirdTransformTargetLocation;
    public float pitchAdjust;

    public bool scaleRock;
    public Vector3 rockScale = Vector3.one;

    public bool colliderAdjust;
    public Vector3 rockLocation, colliderLocation;
    private Vector3 originalRockScale, originalColliderPosition, originalRockLocation;

    // references
    AvianPlayerController playerController;
    GameControl gameController;
    AudioControl sound;

    public string birdIdentifier;
    #endregion

    #region Startup
    void Awake()
    {
        // Default perch scale and position and collider position, used when a bird does not set
        // its own.
        originalRockScale = new Vector3(2.809261f, 2.809261f, 4.683064f);
        originalRockLocation = new Vector3(111.77f, 4.707f, 0.046f);
        originalColliderPosition = new Vector3(0, 0.0308f, 0);

        playerController = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<AvianPlayerController>();
        colliderTransform = GameObject.FindGameObjectWithTag("Player").GetComponentInChildren<BoxCollider>().transform;
        platform = GameObject.FindGameObjectWithTag("platform");
        sound = GameObject.Find("AudioControl").GetComponent<AudioControl>();
        gameController = GameObject.FindGameObjectWithTag("GameController").GetComponent<GameControl>();
    }

    void Start()
    {
        
    }
    #endregion

    #region Gameplay
    public void SetBird(bool playSound = true)
    {
        StartCoroutine(LoadBird(playSound));
    }

    IEnumerator LoadBird(bool playSound = true)
    {
		
		gameController.birdLoadingText.SetActive(true);
        // Yields one frame so the loading label can be drawn before the swap.
        yield return null;
        // The holder is read from the old model, so this must come before the Destroy.
        Transform birdHolder = playerController.birdModel.transform.parent;
        Destroy(playerController.birdModel);
        GameObject newBird = Instantiate(birdPrefab, birdHolder.position, Quaternion.identity, birdHolder);
        newBird.transform.localPosition = BirdTransformTargetLocation;

        playerController.birdModel = newBird;
        // The Animator and pitch offset are replaced because the old ones belonged to the
        // destroyed model.
        playerController.SetAnimator(newBird.GetComponent<Animator>());
        playerController.pitchAdjust = pitchAdjust;

        if(scaleRock)
        {
            platform.transform.localScale = rockScale;
            platform.transform.localPosition = rockLocation;
        }
        else
        {
            platform.transform.localScale = originalRockScale;
            platform.transform.localPosition = originalRockLocation;
        }

        if (colliderAdjust)
            colliderTransform.localPosition = colliderLocation;
        else
            colliderTransform.localPosition = originalColliderPosition;

        if (playSound)
            sound.ClickSound();

        gameController.setBird(birdIdentifier);
		gameController.birdLoadingText.SetActive(false);
    }
    #endregion
}
