/*
 * Moves the object it sits on from a start pose to a flying pose once startMoving is called. Start
 * snaps it to StartPosition and StartRotation. Update then runs moveCamera every frame from
 * startMoving until finishedLerping is set, and after that the object stays where it ended.
 */
using UnityEngine;

public class CameraLerper : MonoBehaviour {

    public Vector3 FlyingPosition;
    public Vector3 FlyingRotation;
    public Vector3 StartPosition;
    public Vector3 StartRotation;
    private float timeElapsed;
    private bool startedLerping;
    private bool finishedLerping;
    private Vector3 currentRotation = new Vector3();

    // Use this for initialization
    void Start () {
        transform.localPosition = StartPosition;
        transform.localRotation = Quaternion.Euler(StartRotation.x, StartRotation.y, StartRotation.z);
    }
    void Update()
    {
        if (startedLerping && !finishedLerping)
        {
            moveCamera();
        }
    }

    public void startMoving()
    {
        startedLerping = true;
    }

    private void moveCamera()
    {
        // Elapsed seconds are used directly as the Lerp fraction, so the move takes one second: at
        // 0.5 s the position is halfway. Vector3.Lerp clamps the fraction to 1, so the frame that
        // passes one second lands exactly on the flying values.
        timeElapsed += Time.deltaTime;

        if (timeElapsed >= 1)
        {
            finishedLerping = true;
            transform.localPosition = FlyingPosition;
            transform.localRotation = Quaternion.Euler(FlyingPosition.x, FlyingPosition.y, FlyingPosition.z);
        }
        
        transform.localPosition = Vector3.Lerp(StartPosition, FlyingPosition, timeElapsed);
        // Each Euler angle is interpolated on its own, not as a quaternion.
        currentRotation = Vector3.Lerp(StartRotation, FlyingRotation, timeElapsed);
        transform.localRotation = Quaternion.Euler(currentRotation.x, currentRotation.y, currentRotation.z);
    }
}
