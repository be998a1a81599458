// AvianPlayerController is a component which handles the motion of the bird.
using UnityEngine;
using UnityEngine.SocialPlatforms;
using TMPro;
using System.Collections;

/// <summary>
/// Reads tilt and up/down input in Update and turns it into model and camera rotation, then applies
/// forces in FixedUpdate. When tutorial mode is set, a state machine picks which of those steps
/// run.
/// </summary>
public class AvianPlayerController : MonoBehaviour
{
    #region TutorialEnums
    /// <summary>
    /// Tutorial steps in the order the tutorial code moves through them: climb only, settle to a
    /// fixed altitude, turning only, combined control, then collecting light points.
    /// </summary>
    enum TUTORIALSTATE
    {
        vertical,
        transition,
        horizontal,
        combination,
        lightpoints,
        energy
    }
    #endregion

    #region Variables
    // public variables:
    public float maxSpeedZ = 5;		    // these parameters set the initial top-end speed
    /// <summary>
    /// Outside tutorial mode, UpdateSpeed overwrites both this and maxSpeedZ every flying frame, so
    /// the Inspector values hold only until then.
    /// </summary>
    public float maxSpeedX = 5;		    // these parameters set the initial top-end speed
    public float maxRoll = 30;		    // this controls the maximum rotation of the bird's camera / model when turning
    public float maxPitch = 10;		    // this controls the maximum rotation of the bird's camera / model when changing elevation
    public float maxYaw = 5;		    // this controls the maximum rotation of the bird's camera / model when turning
    public float maxVerticalSpeed = 3;  // this sets the max speed at which the bird can ascend or descend
    public float horizontalAccelForce = 2;	// the force applied for acceleration
    public float maxVerticalAccel = 2;  // this determines how fast the bird gains / loses altitude
    public float forwardAccelForce = 1;	// the force applied for forward acceleration
    /// <summary>
    /// ApplyVerticalForce subtracts deltaTime / energyTime per physics step while climbing. If full
    /// energy is 1, as AnimateEnergyFill sets it, the default 5 empties it after about 5 seconds of
    /// climbing.
    /// </summary>
    public float energyTime = 5;       // how long flapping flight lasts

    //private variables:
    //audio
    private AudioSource birdAudio;

	/// <summary>
	/// Update and FixedUpdate do nothing while this is true; UpInput clears it on the first tap,
	/// and nothing here sets it back.
	/// </summary>
	private bool perched = true;        // used to determine whether the character is currently flying or perched
    private float roll,                 // modified by input, controls the turn speed and rotation, but is clamped by the maxRoll variable.
                verticalAccelForce;     // acceleration on the vertical plane
    /// <summary>
    /// Added to every pitch that ApplyRotation and ApplyVerticalRotationOnly compute; BirdSwitch
    /// sets it for each bird model.
    /// </summary>
    public float pitchAdjust;
    private Rigidbody rb;
    private Animator animator;
    public GameObject birdModel;		// visual models
    private BoxCollider boxCol;
    public Transform camTransform;      // a reference to the camera's position - this is controlled by the player character also
    /// <summary>
    /// Both are set only by OnTriggerEnter. crashed stops input handling and switches FixedUpdate
    /// to the crash drift; crashOverride keeps only the rotation easing while the detached model
    /// falls on its own.
    /// </summary>
    private bool crashed = false,
                crashOverride = false;
    private WindScript Wind;
    public GameObject collectedParticles;
    public GameObject featherImpact;
    public ScreenFade fader;
    private DistanceCounter dc;

    //energy
    public EnergyControl energy;

    //tutorial
    private TUTORIALSTATE state = TUTORIALSTATE.vertical;
    private bool tutorialMode = false;
    /// <summary>
    /// The two limits lie 20 units either side of the spawn x, set in Awake. tutorialXtraversed
    /// sums absolute x movement measured from lastX.
    /// </summary>
    private float leftTutorialLim, rightTutorialLim, tutorialXtraversed, lastX, TutorialTimer = 0;
    public float targetHorizontalAltitude = 25;
    public GameObject TempText, ClimbInstructions, GlideInstructions, TurnInstructions, CombinationInstructions, LightPointInstructions, FinishedInstructions; //tutorial level
    public GameObject TutorialEndButton;
    public ObstaclePooler obstaclePooler;
    private bool showing = false,
                 energyTipShown = false;
    private int tutorialPoints = 0;
    private bool finished = false;
    /// <summary>
    /// Stays true while the bird is above height 38, so the wind sound starts only on the frame it
    /// crosses upward.
    /// </summary>
    private bool aboveThreshold = false;
    private bool struckGround = false;
    /// <summary>
    /// Raised for one second by holdWarning so the ground warning is not shown right after the move
    /// to the light-points step.
    /// </summary>
    private bool holdWaringText;

    // speed control
    private float speedModifier;
    /// <summary>
    /// Spawn z from Awake; the distance flown from it drives UpdateSpeed and the ad check in
    /// OnTriggerEnter.
    /// </summary>
    private float startLocationZ;

    //respawn transform
    private Vector3 birdResetPos, colResetPos;
    /// <summary>
    /// Rigidbody that DetachFromCam adds to the collider object and that SetAttachedToCam destroys.
    /// </summary>
    private Rigidbody crashBody;
    #endregion

    #region StartupAndMovement

    /// <summary>
    /// Tutorial bounds and start z are taken from the object's position at Awake, so the bird must
    /// already be at its spawn point.
    /// </summary>
    void Awake()
    {
        rb = GetComponent<Rigidbody>();	// get the Rigidbody component
        animator = GetComponentInChildren<Animator>();
        birdAudio = GetComponent<AudioSource>();
        boxCol = GetComponentInChildren<BoxCollider>();

        // tutorial
        leftTutorialLim = transform.position.x - 20;
        rightTutorialLim = transform.position.x + 20;
        startLocationZ = transform.position.z;
    }

    private void Start()
    {
        // Looked up by object name, so the scene needs an object called WindDisplay with a
        // WindScript.
        Wind = GameObject.Find("WindDisplay").GetComponent<WindScript>();
    }

    /// <summary>
    /// BirdSwitch calls this after replacing the model, so animator flags go to the new bird's
    /// Animator.
    /// </summary>
    public void SetAnimator(Animator anim)
    {
        animator = anim;
    }

    public void SetTutorialMode()
    {
        tutorialMode = true;
        ClimbInstructions.SetActive(true);
        GlideInstructions.SetActive(true);
        // The prompt waits 4 seconds and is not forced, so it is dropped if another message is
        // showing by then.
        StartCoroutine(ShowTempText("fly up to the tree tops!", false, 4));
    }

    void Update()
    {
        if (crashed || perched)
            return;

        // Above height 38 the climb is cancelled by DownInput every frame, which acts as a
        // ceiling.
        if (transform.position.y > 38)
        {
            if (!aboveThreshold)
            {
                aboveThreshold = true;
                Wind.PlayWind();
            }
                
            aboveThreshold = true;
            DownInput();
        }
        else
            aboveThreshold = false;

        // With no energy left, descent is forced every frame and overrides any up input.
        if (energy.GetEnergy() <= 0)
            DownInput();

        // roll accumulates device tilt each frame, and ApplyRotation clamps it to ±maxRoll. For
        // example, a tilt x of 0.5 adds 3.5 degrees per frame and reaches the default limit of 30
        // in about 9 frames.
        roll += Input.acceleration.x * 7;

        if (tutorialMode)
        {
            TutorialTimer += Time.deltaTime;
            TutorialUpdate();
        }

        else
        {
            ApplyRotation();
            UpdateSpeed();
        }
    }

    /// <summary>
    /// All forces go here so they act at the physics rate; rotation is set in Update.
    /// </summary>
    void FixedUpdate()
    {
        if (perched)
            return;

        // After a crash with override, only roll and camera ease back while the detached model
        // falls. Otherwise the body is also pushed backwards by moveback.
        if (crashed) {
            if (crashOverride)
            {
                RotateToVertical();
                return;
            }

            RotateToVertical();
            moveback();
            return;
        }


        if (tutorialMode)
            TutorialFixedUpdate();

        else
        {        // Update the forces based on the input so far.
            ApplyForwardForce();
            ApplyVerticalForce();
            ApplyHorizontalForce();
        }
    }

    /// <summary>
    /// Each call moves roll and camera z-rotation a fraction deltaTime of the way to 0, so they
    /// settle gradually rather than snapping.
    /// </summary>
    void RotateToVertical()
    {
        // handle visial roll of bird model
        roll = Mathf.Lerp(roll, 0, Time.deltaTime);
        birdModel.transform.rotation = Quaternion.Euler(birdModel.transform.rotation.eulerAngles.x, birdModel.transform.rotation.eulerAngles.y, -roll);

        // adjust up to vertical from current camera rotation
       
        float camRoll = camTransform.rotation.eulerAngles.z;
        // eulerAngles returns 0 to 360, so a small left tilt reads as about 350. Subtracting 360
        // gives -10, so the Lerp goes to 0 the short way instead of passing through 180.
        if (camRoll > 300)
            camRoll -= 360;

        float newCamRot = Mathf.Lerp(camRoll, 0, Time.deltaTime);
        camTransform.rotation = Quaternion.Euler(0, 0, newCamRot);
    }

    /// <summary>
    /// Pushes the crashed bird backwards only while its z velocity is above -1. After a terrain
    /// hit, that push also carries an upward 0.5.
    /// </summary>
    void moveback()
    {
        float holdFac = 0;
        if (struckGround)
            holdFac = 0.5f;

        if (rb.velocity.z > -1)
            rb.AddForce(0, holdFac, -1);
    }

    void ApplyRotation()
    // this rotation affects the models and camera mainly, though the bird camera model rotation
    // also affects the horizontal force slightly.
	{
		// This clamp is the only limit on the roll accumulated in Update.
		roll = Mathf.Clamp(roll, -maxRoll, maxRoll);
        // Camera roll scales with forward speed. At full maxSpeedZ with roll 30, the 0.75 factor
        // below tilts the camera by -22.5 degrees.
        float cameraRotation = ((roll * rb.velocity.z) / maxSpeedZ);

        float pitch;
        // Vertical speed maps linearly onto ±maxPitch and is negative while climbing. With
        // defaults, rising at 1.5 gives -(1.5/3)*10 = -5 degrees plus pitchAdjust; beyond
        // ±maxVerticalSpeed it holds at the limit.
        if (rb.velocity.y > maxVerticalSpeed)
            pitch = -maxPitch + pitchAdjust;
        else if (rb.velocity.y < -maxVerticalSpeed)
            pitch = maxPitch + pitchAdjust;
        else
            pitch = (-rb.velocity.y / maxVerticalSpeed) * maxPitch + pitchAdjust;
          
        float yaw;
        // The same mapping is used for sideways speed: an x velocity of 2.5 with defaults gives
        // (2.5/5)*5 = 2.5 degrees of yaw.
        if (rb.velocity.x > maxSpeedX)
            yaw = maxYaw;
        else if (rb.velocity.x < -maxSpeedX)
            yaw = -maxYaw;
        else
            yaw = (rb.velocity.x / maxSpeedX) * maxYaw;

        // The model's z rotation written here is what ApplyHorizontalForce reads back to choose
        // the sideways force.
        birdModel.transform.rotation = Quaternion.Euler(pitch, yaw, -roll);
        camTransform.rotation = Quaternion.Euler(0, 0, -(cameraRotation) * 0.75f);
    }

    /// <summary>
    /// Uses the same pitch formula as ApplyRotation but forces yaw and roll to 0, for tutorial
    /// steps where turning is not yet taught.
    /// </summary>
    void ApplyVerticalRotationOnly()
    {
        float pitch;
        if (rb.velocity.y > maxVerticalSpeed)
            pitch = -maxPitch + pitchAdjust;
        else if (rb.velocity.y < -maxVerticalSpeed)
            pitch = maxPitch + pitchAdjust;
        else
            pitch = (-rb.velocity.y / maxVerticalSpeed) * maxPitch + pitchAdjust;

        birdModel.transform.rotation = Quaternion.Euler(pitch, 0, 0);
    }

    /// <summary>
    /// Up force applies only below the speed cap, but energy drains for every physics step spent
    /// climbing, even at the cap.
    /// </summary>
    void ApplyVerticalForce()
    {
        if (verticalAccelForce > 0)
        {
            if (rb.velocity.y < maxVerticalSpeed)
            {
                rb.AddForce(0, verticalAccelForce, 0);
                energy.SubtractEnergy(Time.deltaTime / energyTime);
            }
            else
                energy.SubtractEnergy(Time.deltaTime / energyTime);
        }

        // If the player wants to move down and the player's not at the min y velocity yet then add the down force.
        if (verticalAccelForce < 0)
        {
            if (rb.velocity.y > -maxVerticalSpeed)
                rb.AddForce(0, verticalAccelForce, 0);
        }

        // In the tutorial the ground is harmless. Falling below height 5.2 turns the bird into a
        // climb and refills energy, and above 6 it glides down unless the animator's GoingUp flag
        // is set.
        if (tutorialMode)
        {
            if (transform.position.y < 5.2)
            {
                if (rb.velocity.y < 0)
                {
                    // x and y velocity are zeroed only when the current force is something other
                    // than the full down force.
                    if (verticalAccelForce != -maxVerticalAccel)
                        rb.velocity = new Vector3(0f, 0, rb.velocity.z);
                    
                    verticalAccelForce = maxVerticalAccel;
                    // Reaching the bottom with energy left only shows the warning, and returns
                    // before the refill. With energy at 0 it moves to the light-points step,
                    // starts the one-second warning hold and spawns a tutorial collectable.
                    if (state == TUTORIALSTATE.combination)
                    {
                        if (energy.GetEnergy() != 0 && !holdWaringText)
                        {
							StartCoroutine(ShowTempText("don't hit trees or the ground!"));
							return;
                        }
                                

                        StartCoroutine(holdWarning());
                        CombinationInstructions.SetActive(false);
                        LightPointInstructions.SetActive(true);
                        HideTempText();
                        LightPointInstructions.GetComponentInChildren<TextPop>().pop();
                        state = TUTORIALSTATE.lightpoints;
                        obstaclePooler.SpawnTutorialCollectable();
                    }
                    else if (!holdWaringText)
                        StartCoroutine(ShowTempText("don't hit trees or the ground!"));
                    
                    energy.FillEnergy();
                }
                    
            }

            if (transform.position.y > 6)
            {
                if (!animator.GetBool("GoingUp"))
                    verticalAccelForce = -maxVerticalAccel;
            }
        }
    }

    /// <summary>
    /// Constant forward push until z velocity reaches maxSpeedZ; nothing slows the bird down above
    /// it.
    /// </summary>
    void ApplyForwardForce()
    {
		// if moving slower than the max speed then apply force forwards
		if (rb.velocity.z < maxSpeedZ) {
			rb.AddForce(0, 0, forwardAccelForce);
		}
	}

    IEnumerator holdWarning()
    {
        holdWaringText = true;
        yield return new WaitForSeconds(1);
        holdWaringText = false;
    }

	/// <summary>
	/// Derives a target x velocity from the model's roll angle, then nudges velocity toward it with
	/// a fixed force.
	/// </summary>
	void ApplyHorizontalForce()
	{
        float horizontalForce;

        // eulerAngles.z runs from 0 to 360, and values above 300 are a bank the other way,
        // unwrapped by subtracting 360. With defaults, z = 345 gives -(345-360)/30*5 = 2.5 as the
        // target and z = 15 gives -2.5.
        if (birdModel.transform.rotation.eulerAngles.z > 300)
        {
            horizontalForce = -(birdModel.transform.rotation.eulerAngles.z - 360) / maxRoll * maxSpeedX;

            if (tutorialMode)
            {
                // Past a tutorial side limit, the target in that direction becomes 0 and the
                // warning is shown.
                if (transform.position.x > rightTutorialLim)
                {
                    horizontalForce = 0;
                    StartCoroutine(ShowTempText("don't hit trees or the ground!"));
                }
            }
        }
		else
        {
            horizontalForce = -birdModel.transform.rotation.eulerAngles.z / maxRoll * maxSpeedX;

            if (tutorialMode)
            {
                if (transform.position.x < leftTutorialLim)
                {
                    horizontalForce = 0;
                    StartCoroutine(ShowTempText("don't hit trees or the ground!"));
                }
            }
        }

 		// if the velocity of the player on x is lower then the target force then increase to compentsate
		if (Mathf.Abs (rb.velocity.x - horizontalForce) > 0.1 ) {
			// The force is horizontalAccelForce either way, so velocity closes on the target at a
			// rate set by mass, not by the size of the gap. Within 0.1 of the target, nothing is
			// applied.
			if (rb.velocity.x < horizontalForce) {
				rb.AddForce (horizontalAccelForce, 0, 0);
			} else {
				rb.AddForce (-horizontalAccelForce, 0, 0);
			}
		}
	}
    #endregion

    /// <summary>
    /// The first call always takes off from the perch, even if the climb is then refused. Outside
    /// the tutorial, state stays vertical, so only the energy check can refuse it.
    /// </summary>
    public void UpInput()
    {
        if (perched)
        {
            perched = false;
            animator.SetBool("Perched", false);
            roll = 0;
        }

        if (energy.GetEnergy() <= 0 || state == TUTORIALSTATE.transition || state == TUTORIALSTATE.horizontal)
            return;

        verticalAccelForce = maxVerticalAccel;
        animator.SetBool("GoingUp", true);
    }

    /// <summary>
    /// Called by player input, and by Update as the ceiling and empty-energy response.
    /// </summary>
    public void DownInput()
    {
        verticalAccelForce = -maxVerticalAccel;
		animator.SetBool("GoingUp", false);
    }

    /// <summary>
    /// Each 750 units past the start adds 1 to the modifier, capped at 5. At 1500 units maxSpeedZ
    /// is 35 and maxSpeedX is 15; from 3750 units on they stay at 50 and 18.
    /// </summary>
    public void UpdateSpeed()
    {
        speedModifier = (transform.position.z - startLocationZ) / 750;
        speedModifier = Mathf.Clamp(speedModifier, 0f, 5f);
        maxSpeedZ = 25 + (speedModifier * 5);
        maxSpeedX = 13 + speedModifier;
    }

	/// <summary>
	/// Editor helpers: P pauses play, S saves a numbered screenshot, and mouse x adds to roll
	/// scaled by maxRoll.
	/// </summary>
	void EditorInput()
	{
		// for pause in Unity editor:
		if (Input.GetKeyDown (KeyCode.P)) {

			Debug.Break ();
		}

		// a placeholder screenshot key
		// (screenshots are used to help those who need to test this in editor)
		if (Input.GetKeyDown(KeyCode.S))
		{
			Debug.Log("screen grab");
			// The counter is kept in PlayerPrefs under ssn, so screenshot numbers keep rising
			// across sessions.
			int ssn = PlayerPrefs.GetInt("ssn", 0);
            ssn++;
            PlayerPrefs.SetInt("ssn", ssn);
			string location = "/Users/developer/Desktop/screenshots/editorGrab" + ssn + ".png";
			ScreenCapture.CaptureScreenshot(location);
		}

		if (crashed || perched) {
			return;
		}
		
		roll += Input.GetAxis ("Mouse X") * maxRoll;
		
	}

    /// <summary>
    /// Crashes never happen in tutorial mode. The first Terrain or Obstacle contact ends the run,
    /// and the crashed check ignores any later contacts.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (tutorialMode)
            return;

        if (other.gameObject.tag == "Terrain" || other.gameObject.tag == "Obstacle")
        {
            if (!crashed)
            {
                if (other.gameObject.tag == "Terrain")
                    struckGround = true;

                rb.velocity.Set(0, 0, 0);
                rb.angularVelocity.Set(0, 0, 0);

                crashed = true;
                animator.SetTrigger("Crashed");
                // Disabling the trigger collider stops further contacts while the crash plays out.
                boxCol.enabled = false;
                rb.velocity = Vector3.zero;

                BirdSoundAndCrashOverride crashOverr = GetComponentInChildren<BirdSoundAndCrashOverride>(); // check for custom crash sound
                if (crashOverr != null)
                {
                    // With crash set on the model, its own sound plays and the model is detached
                    // to fall as a body. Otherwise the feather particles and the default clip are
                    // used.
                    if (crashOverr.crash)
                    {
                        crashOverride = true;
                        birdAudio.clip = crashOverr.crashSound;
                        birdAudio.Play();
                        DetachFromCam();
                        // Turned back on as a solid collider so the falling body collides instead
                        // of passing through.
                        boxCol.isTrigger = false;
                        boxCol.enabled = true;
                    }
                    else
                    {
                        featherImpact.GetComponent<ParticleSystem>().Play();
                        birdAudio.Play();
                    }
                }
                else
                {
                    featherImpact.GetComponent<ParticleSystem>().Play();
                    birdAudio.Play();
                }

                // Distance over 10 must exceed 20, meaning more than 200 units flown, before an ad
                // is allowed.
                if (((transform.position.z - startLocationZ) / 10) > 20)
                    fader.CanPlayAd();

                // Show fade and then the Game Over
                fader.FadeOutBegin(true);

                // dc comes from SetDistanceCounter, which must have been called before any crash
                // outside the tutorial.
                dc.RunFinished();

                if (dc.CheckHighScore())
                    StartCoroutine(ShowTempText("New High Score!"));
            }
        }
    }

    /// <summary>
    /// Stores the local positions that SetAttachedToCam restores after a detached crash.
    /// </summary>
    public void SetBirdTransforms(Vector3 birdPos, Vector3 colliderPos)
    {
        birdResetPos = birdPos;
        colResetPos = colliderPos;
    }

    /// <summary>
    /// Undoes DetachFromCam: it removes the crash Rigidbody, reparents the model and collider under
    /// this object and restores their saved local positions.
    /// </summary>
    void SetAttachedToCam()
    {
        Destroy(crashBody);
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        birdModel.transform.SetParent(transform);
        boxCol.transform.SetParent(transform);
        boxCol.transform.localPosition = colResetPos;
        birdModel.transform.localPosition = birdResetPos;
    }

    /// <summary>
    /// The model goes under the collider, the collider is unparented, and a new Rigidbody gets an
    /// upward impulse of 10. The bird leaves the rig while the camera-carrying object stays put.
    /// </summary>
    void DetachFromCam()
    {
        birdModel.transform.SetParent(boxCol.transform);
        boxCol.transform.SetParent(null);

        crashBody = boxCol.gameObject.AddComponent<Rigidbody>();
        crashBody.AddForce(Vector3.up * 10, ForceMode.Impulse);
        
    }

    public void CollectedItem()
    {
        collectedParticles.GetComponent<ParticleSystem>().Play();
    }

    public void SetDistanceCounter(DistanceCounter d)
    {
        dc = d;
    }

    #region Tutorial
    /// <summary>
    /// Rotation only; tutorial forces and state changes happen in TutorialFixedUpdate.
    /// </summary>
    private void TutorialUpdate()
    {
        switch (state)
        {
            case TUTORIALSTATE.vertical:
                ApplyVerticalRotationOnly();
                break;

            case TUTORIALSTATE.transition:
                ApplyVerticalRotationOnly();
                break;

            default:
                ApplyRotation();
                break;

        }
 
    }

    /// <summary>
    /// Each state chooses which force steps run, introducing controls one at a time. The state
    /// advances above height 37, within 1 of the target altitude and after 80 units of sideways
    /// travel.
    /// </summary>
    private void TutorialFixedUpdate()
    {
        switch (state)
        {
            case TUTORIALSTATE.vertical:
                ApplyForwardForce();
                ApplyVerticalForce();
                ApplyVerticalRotationOnly();
                if (transform.position.y > 37)
                    TutorialTransitiontoHorizontal();
                break;

            case TUTORIALSTATE.transition:
                if (Mathf.Abs(transform.position.y - targetHorizontalAltitude) < 1)
                    TutorialGoToHorizontalState();
                ApplyForwardForce();
                ApplyVerticalForce();
                ApplyVerticalRotationOnly();
                break;

            case TUTORIALSTATE.horizontal:
                ApplyForwardForce();
                ApplyHorizontalForce();
                ApplyRotation();
                // Sums absolute x change per step, so weaving counts: 40 units right then 41 left
                // passes the 80 mark.
                tutorialXtraversed += Mathf.Abs(lastX - transform.position.x);
                lastX = transform.position.x;
                if (tutorialXtraversed > 80)
                {
                    state = TUTORIALSTATE.combination;
                    TurnInstructions.SetActive(false);
                    CombinationInstructions.SetActive(true);
                    CombinationInstructions.GetComponentInChildren<TextPop>().pop();
                }
                break;

            case TUTORIALSTATE.combination:
                ApplyForwardForce();
                ApplyHorizontalForce();
                ApplyVerticalForce();
                ApplyRotation();
                // Checked only until the energy tip has been shown once.
                if (!energyTipShown)
                    CheckEnergy();
                break;

            case TUTORIALSTATE.lightpoints:
                ApplyForwardForce();
                ApplyHorizontalForce();
                ApplyVerticalForce();
                ApplyRotation();
                break;

            case TUTORIALSTATE.energy:
                ApplyForwardForce();
                ApplyHorizontalForce();
                ApplyVerticalForce();
                ApplyRotation();
                break;

            default:
                break;

        }
    }

    /// <summary>
    /// Enters the transition state, hides the climb prompts and heads for targetHorizontalAltitude.
    /// With the default 25 and the trigger at 37, this means descending.
    /// </summary>
    public void TutorialTransitiontoHorizontal()
    {
		state = TUTORIALSTATE.transition;
		StartCoroutine(ShowTempText("Good!"));
        ClimbInstructions.SetActive(false);
        GlideInstructions.SetActive(false);

		if (transform.position.y > targetHorizontalAltitude)
			DownInput();
		else
			UpInput();
    }

    /// <summary>
    /// Levels off by zeroing x and y velocity, vertical force and roll. lastX is reset so sideways
    /// travel is counted from here.
    /// </summary>
    public void TutorialGoToHorizontalState()
    {
		rb.velocity = new Vector3(0,0,rb.velocity.z);
		verticalAccelForce = 0;
        lastX = transform.position.x;
        TurnInstructions.SetActive(true);
        TurnInstructions.GetComponentInChildren<TextPop>().pop();
		roll = 0;

        state = TUTORIALSTATE.horizontal;
    }

    /// <summary>
    /// After the delay, the text shows for 3 seconds. Unforced calls are dropped while another
    /// message is showing, and forced ones replace it unless the same text is already up.
    /// </summary>
    IEnumerator ShowTempText(string text = "Good!", bool force = false, float delay = 0)
    {
        yield return new WaitForSeconds(delay);
        // Read after the delay, so the check sees whatever text is current at that moment.
        string currentText = TempText.GetComponent<TextMeshProUGUI>().text;
        if (showing && !force)
            yield break;

        if (force && text == currentText)
            yield break;

        showing = true;
        TempText.SetActive(true);
        TempText.GetComponent<TextMeshProUGUI>().text = text;
        yield return new WaitForSeconds(3);
        // A forced text shown meanwhile keeps its own 3 seconds.
        if (TempText.GetComponent<TextMeshProUGUI>().text == text)
        {
            showing = false;
            TempText.SetActive(false);
        }
    }

    /// <summary>
    /// Clearing showing lets the next unforced message appear straight away.
    /// </summary>
    void HideTempText()
    {
        showing = false;
        TempText.SetActive(false);
    }

    /// <summary>
    /// Energy below 0.01 counts as empty for this tip.
    /// </summary>
    void CheckEnergy()
    {
        if (energy.GetEnergy() < 0.01f)
        {
            energyTipShown = true;
            StartCoroutine(ShowTempText("you need energy to flap.\nget it by collecting points of light!", true));
        }
    }

    /// <summary>
    /// The third point finishes the tutorial once. finished stops later points repeating this and
    /// stops TutorialEndTimer from showing the button.
    /// </summary>
    public void AddTutorialPoints()
    {
        tutorialPoints++;
        if (tutorialPoints >= 3 && !finished)
        {
            StartCoroutine(ShowTempText("great job!", true));
            TutorialEndButton.SetActive(true);
            LightPointInstructions.SetActive(false);
            FinishedInstructions.SetActive(true);
            FinishedInstructions.GetComponentInChildren<TextPop>().pop();
            finished = true;
        }
    }

    public void EndTutorial()
    {
        // Stores the tutorial flag as 1 in PlayerPrefs before fading out.
        PlayerPrefs.SetInt("tutorial", 1);
        TutorialEndButton.SetActive(false);
        fader.FadeOutBegin(true);
        Debug.Log("end tutorial");
    }

    /// <summary>
    /// Fallback that shows the end button after 50 seconds if the points were not all collected.
    /// </summary>
    public IEnumerator TutorialEndTimer()
    {
        yield return new WaitForSeconds(50);
        if (!finished)
            TutorialEndButton.SetActive(true);
    }

    #endregion

    public void AnimatedEnergyFill(float timeToFill)
    {
        StartCoroutine(AnimateEnergyFill(timeToFill));
    }

    /// <summary>
    /// Raises energy linearly from 0 over timeToFill, one step per frame. A timeToFill of 0 or less
    /// sets nothing.
    /// </summary>
    IEnumerator AnimateEnergyFill(float timeToFill)
    {
        float time = 0f;
        while (time < timeToFill)
        {
            time += Time.deltaTime;
            energy.SetEnergy(time / timeToFill);
            yield return null;
        }
    }

    public void AlertText(string text)
    {
        // Forced, so it replaces any message currently on screen.
        StartCoroutine(ShowTempText(text, true));
    }
}
