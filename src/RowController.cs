/*
 * Holds one row of three InfiniteTerrain tiles and repositions them. MoveUp places the linked
 * nextRow one step further on z, shifted one column toward the tile that fired. The swap and
 * shuffle methods move tiles with MoveTerrain, then reassign the left, center and right fields and
 * each tile's alignment. Later MoveUp calls read those fields, so they see the new layout.
 */
using UnityEngine;
using System.Collections;

public class RowController : MonoBehaviour
{
    public InfiniteTerrain left;
    public InfiniteTerrain center;
    public InfiniteTerrain right;
    /// <summary>
    /// Scratch slot, used only within a single swap.
    /// </summary>
    private InfiniteTerrain temp;
    public RowController nextRow;
    public ROWALIGNMENT rowAlignment = ROWALIGNMENT.center;

    public void MoveUp(ROWALIGNMENT os)
    {
        // Only center's offsetZ is read; all three tiles of the next row take it plus one.
        int nextZ = center.offsetZ;
        
        switch (os)
        {
            // Example: with tiles at x -1, 0, 1 and z 5, a fire from the left tile puts the next
            // row at -2, -1, 0 on z 6. Any other alignment value moves nothing.
            case ROWALIGNMENT.left:
                nextRow.left.MoveTerrain(left.offsetX - 1, nextZ + 1);
                nextRow.right.MoveTerrain(right.offsetX - 1, nextZ + 1);
                nextRow.center.MoveTerrain(center.offsetX - 1, nextZ + 1);
                break;
            case ROWALIGNMENT.center:
                nextRow.left.MoveTerrain(left.offsetX, nextZ + 1);
                nextRow.right.MoveTerrain(right.offsetX, nextZ + 1);
                nextRow.center.MoveTerrain(center.offsetX, nextZ + 1);
                break;
            case ROWALIGNMENT.right:
                nextRow.left.MoveTerrain(left.offsetX + 1, nextZ + 1);
                nextRow.right.MoveTerrain(right.offsetX + 1, nextZ + 1);
                nextRow.center.MoveTerrain(center.offsetX + 1, nextZ + 1);
                break;
        }
    }

    IEnumerator delayedShuffle()
    {
        yield return new WaitForSeconds(1);
        nextRow.Shuffle();
    }

    public void SwapLeftToRight()
    {
        //Move the left infinite terrain to the right of right
        left.MoveTerrain(right.offsetX + 1, left.offsetZ);
        // The fields rotate so the old center becomes left, the old right becomes center and the
        // moved tile becomes right. Columns -1, 0, 1 end up as 0, 1, 2.
        temp = center;
        center = right;
        // alignment must be reset because RowTrigger reads it to choose the MoveUp direction.
        center.alignment = ROWALIGNMENT.center;
        right = left;
        right.alignment = ROWALIGNMENT.right;
        left = temp;
        left.alignment = ROWALIGNMENT.left;

        
    }

    public void SwapRightToLeft()
    {
        //Move the right infinte terrtain to the left of left
        right.MoveTerrain(left.offsetX - 1, right.offsetZ);
        // Mirrors SwapLeftToRight: columns -1, 0, 1 become -2, -1, 0.
        temp = center;
        center = left;
        center.alignment = ROWALIGNMENT.center;
        left = right;
        left.alignment = ROWALIGNMENT.left;
        right = temp;
        right.alignment = ROWALIGNMENT.right;

        

    }

    public void ShiftRightToLeft()
    {
    }

    public void ShiftLeftToRight()
    {

    }

    public void Shuffle()
    {
        int rngOptions = Random.Range(0, 3);
        rngOptions = 1;
        int tempOffset = 0;

        switch (rngOptions)
        {
            //Move right to left
            case 0:

                // Each case exchanges the columns and fields of two tiles. The set of columns and
                // every offsetZ stay the same.
                tempOffset = right.offsetX;
                right.MoveTerrain(left.offsetX, right.offsetZ);
                left.MoveTerrain(tempOffset, left.offsetZ);

                temp = right;
                right = left;
                left = temp;

                left.alignment = ROWALIGNMENT.left;
                right.alignment = ROWALIGNMENT.right;


                break;

            //Move center to the left
            case 1:

                // The old column is saved before the first MoveTerrain call so the second tile
                // receives it.
                tempOffset = center.offsetX;

                center.MoveTerrain(left.offsetX, center.offsetZ);
                left.MoveTerrain(tempOffset, left.offsetZ);

                temp = center;
                center = left;
                left = temp;

                left.alignment = ROWALIGNMENT.left;
                center.alignment = ROWALIGNMENT.center;

                break;

            //Move center to the right
            case 2:

                tempOffset = center.offsetX;

                center.MoveTerrain(right.offsetX, center.offsetZ);
                right.MoveTerrain(tempOffset, right.offsetZ);

                temp = center;
                center = right;
                right = temp;

                right.alignment = ROWALIGNMENT.right;
                center.alignment = ROWALIGNMENT.center;

                break;
        }

        Debug.Log("erryday I'm shuffelin");
    }

    //Test function
    IEnumerator testMe()
    {
        yield return new WaitForSeconds(4);
        SwapLeftToRight();

        yield return new WaitForSeconds(4);
        SwapRightToLeft();

        yield return new WaitForSeconds(4);
        SwapLeftToRight();

        yield return new WaitForSeconds(4);
        SwapRightToLeft();

        yield return new WaitForSeconds(4);
        SwapLeftToRight();

        yield return new WaitForSeconds(4);
        SwapRightToLeft();
    }
}
