/*
 * Builds one heightmap tile of a scrolling terrain grid. After a half-second delay it fills a 257
 * by 257 heightmap with Perlin noise sampled at coordinates that continue across tiles, optionally
 * carves a river, paints textures and grass by height and steepness, and then reports to
 * TerrainSettings. MoveTerrain sets the grid offset that CalculateHeight reads, so a tile should
 * be moved before it is generated. Edge helpers copy heights between tiles to hide seams, either
 * one row over several frames or all four borders at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class InfiniteTerrain : MonoBehaviour
{
    private int height = 5;
    private int width = 257;
    private int length = 257;
    private int perlinHeight;
    /// <summary>
    /// Noise coordinates are divided by this, so one noise unit spans 20 heightmap samples.
    /// </summary>
    private float scale = 20.0f;
    private float mappedNoiseFloor;
    public int offsetX;
    public int offsetZ;
    public ROWALIGNMENT alignment;
    public RowController rowControl;
    public int rowID;
    private Terrain terrain;
    private GameObject water;
    private float[,] heights;
    private Text debug;
    public int tileID;
    LevelLoader levelLoader;
    TerrainSettings settings;
    bool digRiver = false;
    private int dugCells;

    //For Painting
    public float[] probabilityOfDetailAddition;
    public SplatParameters[] splats;

    private void Awake()
    {
        terrain = GetComponent<Terrain>();
    }

    public System.Collections.IEnumerator delayedTerrainGeneration()
    {
        // Started only when generateNewTerrainOnLoad is set; settings.Ready follows generation and
        // painting.
        yield return new WaitForSeconds(0.5f);
        terrain.terrainData = GenerateTerrain(terrain.terrainData);
        PaintTerrain();
        settings.Ready();
    }

    // Use this for initialization
    void Start()
    {
        settings = GameObject.FindGameObjectWithTag("SettingsControl").GetComponent<TerrainSettings>();
        if (settings.generateNewTerrainOnLoad)
        {
            StartCoroutine(delayedTerrainGeneration());
        }
    }

    //This method is to move terrain to a new x and y location. Referenced by the rowControl to shove things around.
    public void MoveTerrain(int horizontalOffset, int distanceOffset)
    {
        int y = (int)this.transform.position.y;
        //move horizontally. use the width and then the number of tiles moved. and also use the length and number of tiles moved.
        int x = horizontalOffset*width;
        this.offsetX = horizontalOffset;
        int z = distanceOffset*length;
        this.offsetZ = distanceOffset;
        Vector3 newPos = new Vector3(x,y,z);
        this.transform.position = newPos;
    }

    // Update is called once per frame
    void Update()
    {
    }

    void UpdateTerrainData(int xOffset, int yOffset)
    {
    }

    public void StitchToRight()
    {

    }

    public void StitchBottom(InfiniteTerrain previousTerrain)
    {
        StartCoroutine(_stitchBottom(previousTerrain));
    }
    IEnumerator _stitchBottom(InfiniteTerrain previousTerrain){
        Terrain currentTerrain = this.GetComponent<Terrain>();
        Terrain lowerTerrain = previousTerrain.GetComponent<Terrain>();
        float[,] h = new float[1,1];
        //go along the vertical axis to stitch the height to the height of the lower terrain
        for(int x = 0; x < width; x++)
        {
            // The lower tile's far edge meets this tile's first row; GetHeight gives world units,
            // so the value is divided by height as in stitchAllSides.
            h[0,0] = lowerTerrain.terrainData.GetHeight(x, length-1) / height;
            currentTerrain.terrainData.SetHeights(x, 0, h);
            // Yields after each column, so stitching one 257-column row takes 257 frames.
            yield return 0;
        }
    }

    public float[] getSingleRowHeight()
    {
        // Holds width-1 samples from the tile's last heightmap row (z = length-1), in world units.
        float[] row = new float[width-1];

        for(int x=0; x < width-1; x++)
        {
            row[x] = terrain.terrainData.GetHeight(x, length-1);
        }

        //we need to reverse the front part of the row.
        for(int y = width-2; y >= width/2; y--)
            row[y] = row[(width-2) - y];

        return row;
    }

    public void stitchAllSides(float[] rowOfHeights)
    {
        float[,] h = new float[1,1];
        for(int x = 0; x < width-1; x++)
        {
            // Dividing by the tile height of 5 turns world heights back into the 0 to 1 heightmap
            // range. The same value goes to the matching index on all four edges, so any neighbour
            // given this row meets it.
            h[0,0] = rowOfHeights[x] / height;
            //update four sides of the array
            terrain.terrainData.SetHeights(x, length-1, h);
            terrain.terrainData.SetHeights(x, 0, h);
            terrain.terrainData.SetHeights(length-1, x, h);
            terrain.terrainData.SetHeights(0, x, h);
        }
    }

    public TerrainData GenerateTerrain(TerrainData td, bool dig = false)
    {
        if(dig)
        {
            digRiver = true;
        }
        else
        {
            digRiver = false;
        }
        // Heights are stored as 0 to 1 and scaled into world units by the size's y of 5.
        td.heightmapResolution = width;
        td.size = new Vector3(width, height, length);
        td.SetHeights(0, 0, GenerateHeights());
        return td;
    }

    float[,] GenerateHeights()
    {
        heights = new float[width, length];

        for(int x = 0; x < width; x++)
        {
            for(int y= 0; y < length; y++)
            {
                // Unity heightmap arrays are indexed [z, x], so this first index is the z sample
                // and is passed as CalculateHeight's y, which pairs it with offsetZ.
                heights[x, y] = CalculateHeight(y,x);
            }
        }
        GenerateRiver();
        return heights;
    }

    //x is the horizontal tile offset
    float CalculateHeight(int x, int y)
    {
        // Adding offsetX*(width-1) makes neighbouring tiles share their edge sample: column 256 of
        // tile 0 and column 0 of tile 1 both give 256 / 20 = 12.8.
        float xCoord = (x + this.offsetX*width - this.offsetX) / scale;
        float yCoord = (y + this.offsetZ*length - this.offsetZ) / scale;

        //start with perlin noise
        float perlinNoise = mappedNoiseFloor + Mathf.PerlinNoise(xCoord, yCoord) * (1 - mappedNoiseFloor);

        return perlinNoise;
    }

    void GenerateRiver()
    {
        // The true argument finds the water child even while it is inactive, so it can be switched
        // to follow digRiver.
        water = this.GetComponentInChildren<UnityStandardAssets.Water.WaterBasic>(true).transform.gameObject;
        int maxIteration = 0;
        
        if(!digRiver)
        {
            water.SetActive(false);
            return;
        }
        else
        {
            water.SetActive(true);
        }
        Debug.Log("Digging");
        //we'll assume we only are starting in rows that are on the left or right.
        int xStart = UnityEngine.Random.Range(30, width-30);
        int yStart = UnityEngine.Random.Range(30, 40);

        int xDir = UnityEngine.Random.Range(0,2);
        int yDir = UnityEngine.Random.Range(-1,2);

        while(xStart >= 20 && xStart <= width-20 && yStart >= 20 && yStart <= length-20)
        {
            // Each step carves a basin 0.6 below the current sample, e.g. 0.75 gives a floor of
            // 0.15. Where the sample is 0.6 or lower, the target is not above zero and nothing is
            // carved.
            RiverDigger(xStart,yStart, heights[xStart,yStart] - 0.6f, 0.1f);
            
            // Each axis changes direction half the time; after a change, z only holds or advances.
            if(UnityEngine.Random.Range(0,10) < 5)
            {
                xDir = UnityEngine.Random.Range(-1,2);
            }
            if(UnityEngine.Random.Range(0,10) < 5)
            {
                yDir = UnityEngine.Random.Range(0,2);
            }

            xStart = xStart + xDir;
            yStart = yStart + yDir;
            maxIteration++;
        }
    }

    void RiverDigger(int x, int y, float height, float slope)
    {
        //error conditions
        if(x < 0 || x >= width)
            return;
        if(y < 0 || y >= length)
            return;
        if(height <= 0)
            return;

        //no recursion
        if(heights[x,y] <= height)
            return;

        //working region
        dugCells++;
        heights[x,y] = height;
    
        // Each neighbour's target rises by slope to slope+0.1, so the walls climb outward: a floor
        // of 0.15 gives about 0.25 to 0.35 one step out, until targets pass the noise. Diagonal
        // neighbours are only taken toward +z.
        RiverDigger(x + 1, y, height + UnityEngine.Random.Range(slope, slope+0.1f), slope);
        RiverDigger(x - 1, y, height + UnityEngine.Random.Range(slope, slope+0.1f), slope);
        RiverDigger(x + 1, y + 1, height + UnityEngine.Random.Range(slope, slope+0.1f), slope);
        RiverDigger(x - 1, y + 1, height + UnityEngine.Random.Range(slope, slope+0.1f), slope);
        RiverDigger(x, y + 1, height + UnityEngine.Random.Range(slope, slope+0.1f), slope);
        RiverDigger(x, y - 1, height + UnityEngine.Random.Range(slope, slope+0.1f), slope);
    }

    public void PaintTerrain()
    {
        // A mismatch is only logged, and painting goes on.
        if(probabilityOfDetailAddition.Length != terrain.terrainData.detailPrototypes.Length)
        {
            Debug.Log("detail probabilities not aligned to detail mesh count!");
        }
        float[,,] splatmapData = new float[terrain.terrainData.alphamapWidth,terrain.terrainData.alphamapHeight,terrain.terrainData.alphamapLayers];
        List<int[,]> detailLayers = new List<int[,]>();
        for(int i = 0; i <= terrain.terrainData.detailPrototypes.Length; i++)
        {
            detailLayers.Add(new int[terrain.terrainData.detailWidth, terrain.terrainData.detailHeight]);
        }
        
        
        for(int y = 0; y < terrain.terrainData.alphamapWidth; y++)
        {
            for(int x = 0; x < terrain.terrainData.alphamapHeight; x++)
            {
                //Normalise texture coodinates.
                float y_01 = (float)y/terrain.terrainData.alphamapWidth;
                float x_01 = (float)x/terrain.terrainData.alphamapHeight;


                // GetHeight returns world units (0 to 5 here), so splat height bands must use that
                // range.
                float height = terrain.terrainData.GetHeight(Mathf.RoundToInt(x_01 * terrain.terrainData.heightmapHeight), Mathf.RoundToInt(y_01 * terrain.terrainData.heightmapWidth));

                float steepness = terrain.terrainData.GetSteepness(x_01, y_01);

                //Setup an array to record the mix of texture weights at this point
                float[] splatWeights = new float[splats.Length];
                for(int i = 0; i < splats.Length; i++)
                {
                    // The first splat whose steepness and height bands contain the point gets
                    // weight 1 and the loop breaks, leaving later weights at 0. If none match, the
                    // point gets no texture weight.
                    if(steepness >= splats[i].startSteepness && steepness <= splats[i].stopSteepness && height >= splats[i].startHeight && height <= splats[i].stopHeight)
                    {
                        splatWeights[i] = 1;
                        // Only splats 0 and 1 receive grass, and each detail layer is added with
                        // its own probability.
                        if(i <= 1)
                        {
                            //Draw some grass
                            for(int j = 0; j < terrain.terrainData.detailPrototypes.Length; j++)
                            {
                                if(UnityEngine.Random.Range(0f,1f) < probabilityOfDetailAddition[j])
                                {
                                    // Cells are written at doubled coordinates, so the detail
                                    // resolution must be at least twice the alphamap resolution,
                                    // and odd detail cells stay 0.
                                    detailLayers[j][(y*2),(x*2)] = 1;
                                }
                                else
                                {
                                    detailLayers[j][(y*2),(x*2)] = 0;
                                }
                            }
                        }
                        break;
                    }

                    splatWeights[i] = 0;
                }

                //assign the splats
                for(int i = 0; i < splats.Length; i++)
                {
                    splatmapData[y,x,i] = splatWeights[i];
                }
            }
        }
        // Textures and all detail layers are written once, after every point is classified.
        terrain.terrainData.SetAlphamaps(0,0,splatmapData);
        for(int j = 0; j < terrain.terrainData.detailPrototypes.Length; j++)
        {
            terrain.terrainData.SetDetailLayer(0,0,j, detailLayers[j]);
        }
        
    }

}
