/*
 * Holds the terrain generation settings and applies season prototypes to all terrains tagged
 * "Terrain". An editor-side routine builds summer, fall and winter prototypes from the first three
 * SeasonSetter entries. It fills six prefab terrains in pairs, then stitches and paints every
 * tagged tile. At runtime each tile reports through Ready, and the sixth report triggers stitching
 * when generateNewTerrainOnLoad is set. PaintSeason swaps the prototype sets on all tagged
 * terrains and repaints them. Stitching gives every tile the same height row, taken from the first
 * tile that FindGameObjectsWithTag returns.
 */
using UnityEngine;

/// <summary>
/// Serializable, so arrays of these parameters can be edited in the inspector.
/// </summary>
[System.Serializable]
public class SplatParameters {
	public int textureIndex;
	public float startSteepness;
	public float stopSteepness;
	public float startHeight;
	public float stopHeight;
}

public class TerrainSettings : MonoBehaviour
{
	//global values for all Props
	public int width;
	/// <summary>
	/// These dimensions and Perlin values are shared settings rather than per-terrain ones.
	/// </summary>
	public int length;
	public int height;
	public int perlinHeight;
	public float perlinScale;
	public bool generateNewTerrainOnLoad;

	//Set for each Terrain
	public SplatParameters[] splatParams;
	
	/// <summary>
	/// Read in pairs by GenSeasonTilesForPrefabs, so it must hold at least six entries.
	/// </summary>
	public GameObject[] terrainObjects;
	/// <summary>
	/// Indices 0, 1 and 2 are used as summer, fall and winter.
	/// </summary>
	public SeasonSetter[] seasons;
	

	/// <summary>
	/// Counts calls to Ready before stitching begins.
	/// </summary>
	private int readyCount = 0;
	
	//Purely for swapping prefabs to Assets for material generation.
	public void GenSeasonTilesForPrefabs()
	{
		// Each season's prototype arrays are built once and shared by both of that season's
		// terrains.
		DetailPrototype[] summerdetail = GenDetails(seasons[0]);
		SplatPrototype[] summersplat = GenSplats(seasons[0]);

		DetailPrototype[] falldetail = GenDetails(seasons[1]);
		SplatPrototype[] fallsplat = GenSplats(seasons[1]);

		DetailPrototype[] windetail = GenDetails(seasons[2]);
		SplatPrototype[] winsplat = GenSplats(seasons[2]);



		// Even indices are generated with false and odd ones with true. This gives pairs 0 and 1
		// for summer, 2 and 3 for fall, and 4 and 5 for winter.
		terrainObjects[0].GetComponent<Terrain>().terrainData = terrainObjects[0].GetComponent<InfiniteTerrain>().GenerateTerrain(terrainObjects[0].GetComponent<Terrain>().terrainData, false);
		terrainObjects[0].GetComponent<Terrain>().terrainData.splatPrototypes = summersplat;
		terrainObjects[0].GetComponent<Terrain>().terrainData.detailPrototypes = summerdetail;

		terrainObjects[1].GetComponent<Terrain>().terrainData = terrainObjects[1].GetComponent<InfiniteTerrain>().GenerateTerrain(terrainObjects[1].GetComponent<Terrain>().terrainData, true);
		terrainObjects[1].GetComponent<Terrain>().terrainData.splatPrototypes = summersplat;
		terrainObjects[1].GetComponent<Terrain>().terrainData.detailPrototypes = summerdetail;

		terrainObjects[2].GetComponent<Terrain>().terrainData = terrainObjects[2].GetComponent<InfiniteTerrain>().GenerateTerrain(terrainObjects[2].GetComponent<Terrain>().terrainData, false);
		terrainObjects[2].GetComponent<Terrain>().terrainData.splatPrototypes = fallsplat;
		terrainObjects[2].GetComponent<Terrain>().terrainData.detailPrototypes = falldetail;

		terrainObjects[3].GetComponent<Terrain>().terrainData = terrainObjects[3].GetComponent<InfiniteTerrain>().GenerateTerrain(terrainObjects[3].GetComponent<Terrain>().terrainData, true);
		terrainObjects[3].GetComponent<Terrain>().terrainData.splatPrototypes = fallsplat;
		terrainObjects[3].GetComponent<Terrain>().terrainData.detailPrototypes = falldetail;

		terrainObjects[4].GetComponent<Terrain>().terrainData = terrainObjects[4].GetComponent<InfiniteTerrain>().GenerateTerrain(terrainObjects[4].GetComponent<Terrain>().terrainData, false);
		terrainObjects[4].GetComponent<Terrain>().terrainData.splatPrototypes = winsplat;
		terrainObjects[4].GetComponent<Terrain>().terrainData.detailPrototypes = windetail;

		terrainObjects[5].GetComponent<Terrain>().terrainData = terrainObjects[5].GetComponent<InfiniteTerrain>().GenerateTerrain(terrainObjects[5].GetComponent<Terrain>().terrainData, true);
		terrainObjects[5].GetComponent<Terrain>().terrainData.splatPrototypes = winsplat;
		terrainObjects[5].GetComponent<Terrain>().terrainData.detailPrototypes = windetail;

		GameObject[] terrains = GameObject.FindGameObjectsWithTag("Terrain");
		// Every tile is stitched against this one height row, which comes from whichever tagged
		// object is found first.
		float[] initialHeights = terrains[0].GetComponent<InfiniteTerrain>().getSingleRowHeight();

		for (int i = 0; i < terrains.GetLength(0); i++)
		{
			terrains[i].GetComponent<InfiniteTerrain>().stitchAllSides(initialHeights);
		}

		// Painting starts only after every tile has been stitched.
		for (int i = 0; i < terrains.GetLength(0); i++)
		{
			terrains[i].GetComponent<InfiniteTerrain>().PaintTerrain();
		}

	}

	

	/// <summary>
	/// The first five calls only raise readyCount from 0 to 5. The sixth call stitches, and so does
	/// every call after it, because the count stops at 5.
	/// </summary>
	public void Ready()
	{
		if (readyCount < 5)
		{
			readyCount++;
		}
		else
		{
			Stitch();
		}
	}

	private void Stitch()
	{
		// When new terrain is not generated on load, Ready completes without stitching.
		if (generateNewTerrainOnLoad)
		{
			Debug.Log("stitching");
			GameObject[] terrains = GameObject.FindGameObjectsWithTag("Terrain");
			float[] initialHeights = terrains[0].GetComponent<InfiniteTerrain>().getSingleRowHeight();
			for (int i = 0; i < terrains.GetLength(0); i++)
			{
				terrains[i].GetComponent<InfiniteTerrain>().stitchAllSides(initialHeights);
			}
		}
		
	}

	/// <summary>
	/// Every tagged terrain gets the same splat and detail arrays before it is repainted.
	/// </summary>
	public void PaintSeason(SplatPrototype[] splats,DetailPrototype[] details)
	{
		GameObject[] terrains = GameObject.FindGameObjectsWithTag("Terrain");

		for (int i = 0; i < terrains.GetLength(0); i++)
		{
			terrains[i].GetComponent<Terrain>().terrainData.splatPrototypes = splats;
			terrains[i].GetComponent<Terrain>().terrainData.detailPrototypes = details;
			terrains[i].GetComponent<InfiniteTerrain>().PaintTerrain();
		}
	}

	/// <summary>
	/// Builds one splat per season texture, each with a 1 by 1 tile size.
	/// </summary>
	private SplatPrototype[] GenSplats(SeasonSetter season)
	{
		SplatPrototype[] splats = new SplatPrototype[season.terrainTextures.Length];
		for (int i = 0; i < season.terrainTextures.Length; i++)
		{
			splats[i] = new SplatPrototype();
			splats[i].texture = season.terrainTextures[i];
			splats[i].tileSize = new Vector2(1, 1);
		}

		return splats;
	}

	/// <summary>
	/// Reads the season's parallel arrays by detail index and builds grass-mode details that use
	/// the prefab mesh.
	/// </summary>
	private DetailPrototype[] GenDetails(SeasonSetter season)
	{
		DetailPrototype[] details = new DetailPrototype[season.detailGameObjects.Length];
		for (int i = 0; i < season.detailGameObjects.Length; i++)
		{
			details[i] = new DetailPrototype();
			details[i].prototype = season.detailGameObjects[i];
			details[i].dryColor = season.dryColor[i];
			details[i].healthyColor = season.healthyColor[i];
			details[i].noiseSpread = season.noiseSpread[i];
			details[i].maxHeight = season.maxHeight[i];
			details[i].maxWidth = season.maxWidth[i];
			details[i].minHeight = season.minHeight[i];
			details[i].minWidth = season.minWidth[i];
			details[i].usePrototypeMesh = true;
			details[i].renderMode = DetailRenderMode.Grass;
			details[i].bendFactor = season.bendFactor[i];
		}

		return details;
	}
}
