/*
 * Builds, and on request rebuilds, a grid of six terrain tiles in two rows of three for the
 * current season and resolution. A season or resolution change stores the new setting and starts a
 * fade-out on the fader. beginSeasonSwap then rebuilds the tiles from the stored season. SetSeason
 * destroys the tiles it made before, rereads the "res" preference, and picks plain and river
 * prefabs. It instantiates the tiles, wires each one to a RowController, places tutorial or
 * seasonal obstacles, and starts the fade-in. The resolution choice is shared through the "res"
 * PlayerPrefs key, where 0 means high and any other value means low.
 */
using System.Collections.Generic;
using UnityEngine;

public class TerrainControl : MonoBehaviour
{
    public GameObject SummerPlain;
    public GameObject SummerRiver;
    public GameObject SummerLow;
    public GameObject FallPlain;
    public GameObject FallRiver;
    public GameObject FallLow;
    public GameObject WinterPlain;
    public GameObject WinterRiver;
    public GameObject WinterLow;

    //Rows and Obstacles managed by TerrainControl
    public RowController firstRow;
    public RowController secondRow;
    public ScreenFade fader;
    public ObstaclePooler obstacles;

    SavedGame.SEASON currentSeason;

    List<GameObject> currentTerrains;
    bool LowRes = false;

    private void Awake()
    {
        currentTerrains = new List<GameObject>();
        // A missing "res" key reads as 0, so high resolution is the default.
        int lowres = PlayerPrefs.GetInt("res", 0);
        

        if (lowres != 0)
        {
            
            LowRes = true;
        }
    }

    /// <summary>
    /// Only records the season and starts the fade-out; the terrain itself is rebuilt later,
    /// through beginSeasonSwap.
    /// </summary>
    public void SelectSeason(SavedGame.SEASON season)
    {
        currentSeason = season;
        fader.TerrainControllerStartFadeOut(false);
    }

    /// <summary>
    /// Stores 0 for high or 1 for low under "res", then fades out. init is passed straight to the
    /// fader.
    /// </summary>
    public void ToggleResolution(bool highRes,bool init = false)
    {
        if (highRes)
        {
            PlayerPrefs.SetInt("res", 0);
            LowRes = false;
            Debug.Log("High Res");
        }
        else
        {
            PlayerPrefs.SetInt("res", 1);
            LowRes = true;
            Debug.Log("LowRes");
        }
        fader.TerrainControllerStartFadeOut(init);
    }

    /// <summary>
    /// Rebuilds the terrain from the season stored by SelectSeason or by the last SetSeason call.
    /// </summary>
    public void beginSeasonSwap()
    {
        SetSeason(currentSeason);
    }

    public void SetTutorial()
    {
        obstacles.InitializeTutorial();
        fader.StartFadingIn();
    }

    /// <summary>
    /// Unlike SetTutorial, this sets up the tutorial obstacles without starting a fade-in.
    /// </summary>
    public void SetInitTutorial()
    {
        obstacles.InitializeTutorial();
    }

    public void SetSeason(SavedGame.SEASON season, bool initialLoad = false)
    {

        // On the first load there are no earlier tiles to destroy, so clearing is skipped.
        if (!initialLoad)
        {
            ClearCurrentTerrain();
        }

        currentSeason = season;

        // Rereads the resolution preference, so a change stored by ToggleResolution takes effect
        // on this rebuild.
        CheckResolution();


        // Summer prefabs are the fallback when the season matches no case below.
        GameObject Plain = SummerPlain;
        GameObject River = SummerRiver;

        switch (season)
        {
            case SavedGame.SEASON.summer:
                if (!LowRes)
                {
                    Plain = SummerPlain;
                    River = SummerRiver;
                }
                else
                {
                    // Low resolution has a single prefab per season, so plain and river tiles are
                    // the same.
                    Plain = SummerLow;
                    River = SummerLow;
                }
                break;
            case SavedGame.SEASON.fall:
                if (!LowRes)
                {
                    Plain = FallPlain;
                    River = FallRiver;
                }
                else
                {
                    Plain = FallLow;
                    River = FallLow;
                }
                break;
            case SavedGame.SEASON.winter:
                if (!LowRes)
                {
                    Plain = WinterPlain;
                    River = WinterRiver;
                }
                else
                {
                    Plain = WinterLow;
                    River = WinterLow;
                }
                
                break;
            default:
                break;
        }

        //Instantiate six terrains and set em up so they can swap

        //First Row
        //  _ _ _
        //  1 2 3
        //  4 5 6
        GameObject initial = Instantiate(chooseRiver(Plain, River),new Vector3(-257f, 0f, 0f), Quaternion.identity);
        // Each tile is registered in its row's slot and given back-references to that row. This
        // lets its edge checker ask the row to swap tiles.
        InfiniteTerrain tinitial = initial.GetComponent<InfiniteTerrain>();
        firstRow.left = tinitial;
        tinitial.alignment = ROWALIGNMENT.left;
        tinitial.rowControl = firstRow;
        // The offsets match the placement: an x of -257, 0 or 257 gives offsetX -1, 0 or 1, and
        // the second row at z -257 gives offsetZ -1.
        tinitial.offsetX = -1;
        tinitial.offsetZ = 0;
        currentTerrains.Add(initial);


        GameObject terrain1 = Instantiate(chooseRiver(Plain,River), new Vector3(0f, 0f, 0f), Quaternion.identity);
        InfiniteTerrain tt1 = terrain1.GetComponent<InfiniteTerrain>();
        firstRow.center = tt1;
        tt1.alignment = ROWALIGNMENT.center;
        tt1.rowControl = firstRow;
        tt1.offsetX = 0;
        tt1.offsetZ = 0;
        // Every tile is tracked here so that ClearCurrentTerrain can destroy it on the next
        // rebuild.
        currentTerrains.Add(terrain1);


        GameObject terrain2 = Instantiate(chooseRiver(Plain, River), new Vector3(257f, 0f, 0f), Quaternion.identity);
        InfiniteTerrain tt2 = terrain2.GetComponent<InfiniteTerrain>();
        firstRow.right = tt2;
        tt2.alignment = ROWALIGNMENT.right;
        tt2.rowControl = firstRow;
        tt2.offsetX = 1;
        tt2.offsetZ = 0;
        currentTerrains.Add(terrain2);


        //Second Row
        //  1 2 3
        //  4 5 6
        //  _ _ _

        GameObject terrain3 = Instantiate(chooseRiver(Plain, River), new Vector3(-257f, 0f, -257f), Quaternion.identity);
        InfiniteTerrain tt3 = terrain3.GetComponent<InfiniteTerrain>();
        secondRow.left = tt3;
        tt3.alignment = ROWALIGNMENT.left;
        tt3.rowControl = secondRow;
        tt3.offsetX = -1;
        tt3.offsetZ = -1;
        currentTerrains.Add(terrain3);

        GameObject terrain4 = Instantiate(chooseRiver(Plain, River), new Vector3(0f, 0f, -257f), Quaternion.identity);
        InfiniteTerrain tt4 = terrain4.GetComponent<InfiniteTerrain>();
        secondRow.center = tt4;
        tt4.alignment = ROWALIGNMENT.center;
        tt4.rowControl = secondRow;
        tt4.offsetX = 0;
        tt4.offsetZ = -1;
        currentTerrains.Add(terrain4);

        GameObject terrain5 = Instantiate(chooseRiver(Plain, River), new Vector3(257f, 0f, -257f), Quaternion.identity);
        InfiniteTerrain tt5 = terrain5.GetComponent<InfiniteTerrain>();
        secondRow.right = tt5;
        tt5.alignment = ROWALIGNMENT.right;
        tt5.rowControl = secondRow;
        tt5.offsetX = 1;
        tt5.offsetZ = -1;
        currentTerrains.Add(terrain5);

        // A missing "tutorial" key reads as 0, so the tutorial layout is shown until that key is
        // set to a nonzero value.
        if (PlayerPrefs.GetInt("tutorial") == 0) {
            obstacles.InitializeTutorial();
        }
        else{
            obstacles.PlantTrees(season);
        }

        

        // The fade-in starts only after all six tiles and the obstacles are in place.
        fader.StartFadingIn();
    }

    GameObject chooseRiver(GameObject plain, GameObject river)
    {
        // The integer Random.Range excludes its upper bound, so value is 0, 1 or 2. A river tile
        // therefore comes up about one time in three.
        int value = UnityEngine.Random.Range(0, 3);
        if (value == 0)
        {
            return river;
        }
        else
        {
            return plain;
        }
    }

    void ClearCurrentTerrain()
    {
        for (int i = 0; i < currentTerrains.Count; i++)
        {
            Destroy(currentTerrains[i]);
        }
        // Clearing after the loop keeps the list from holding references to destroyed objects.
        currentTerrains.Clear();
    }

    void CheckResolution()
    {

        // A fresh list is started here, so only tiles made from this point on are tracked.
        currentTerrains = new List<GameObject>();
        int lowres = PlayerPrefs.GetInt("res", 0);

        if (lowres != 0)
        {

            LowRes = true;
        }
        else
        {
            LowRes = false;
        }
    }
}
