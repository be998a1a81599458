/*
 * Sends a row swap request to its parent tile's row when something enters this trigger. Left tiles
 * ask for SwapRightToLeft, right tiles ask for SwapLeftToRight, and center tiles ignore it.
 */
using UnityEngine;

public class TerrainEdgeChecker : MonoBehaviour
{
    InfiniteTerrain terrain;

    private void Start()
    {
        // The terrain lookup happens in Start, so a trigger before Start would find no terrain.
        terrain = transform.parent.GetComponent<InfiniteTerrain>();
    }

    //When triggered, ask rowControl to swap rows!
    private void OnTriggerEnter()
    {
        
        if (terrain.alignment == ROWALIGNMENT.center) {return;}
        else if (terrain.alignment == ROWALIGNMENT.left)
        {
            terrain.rowControl.SwapRightToLeft();
        }
        else if(terrain.alignment == ROWALIGNMENT.right)
        {
            terrain.rowControl.SwapLeftToRight();
        }
    }
}
