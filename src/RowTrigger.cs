/*
 * Passes a trigger entry to the parent InfiniteTerrain's row controller, giving MoveUp the tile's
 * current alignment.
 */
using UnityEngine;

public class RowTrigger : MonoBehaviour {

    private InfiniteTerrain terrain;

    private void Awake()
    {
        terrain = GetComponentInParent<InfiniteTerrain>();
    }

    // Use this for initialization
    void Start () {
    
    }

    // Update is called once per frame
    void Update () {
    
    }

    /// <summary>
    /// The parameterless form fires for any collider that enters, with no tag filter. An alignment
    /// outside the three cases does nothing.
    /// </summary>
    private void OnTriggerEnter()
    {
        switch (terrain.alignment)
        {
            case ROWALIGNMENT.left:
                terrain.rowControl.MoveUp(ROWALIGNMENT.left);
            break;
            case ROWALIGNMENT.center:
                terrain.rowControl.MoveUp(ROWALIGNMENT.center);
            break;
            case ROWALIGNMENT.right:
                terrain.rowControl.MoveUp(ROWALIGNMENT.right);
            break;
        }
    }

}
