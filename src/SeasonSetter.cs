/*
 * Builds terrain splat and detail prototypes from inspector-set arrays and has the scene's
 * TerrainSettings apply them to every terrain. Awake finds TerrainSettings through the object
 * tagged "SettingsControl". So SetTerrainData can only be called after Awake has run.
 */
using UnityEngine;

public class SeasonSetter : MonoBehaviour
{
    public Texture2D[] terrainTextures;
    public GameObject[] detailGameObjects;
    /// <summary>
    /// These arrays and the float arrays below are read in parallel, one entry per
    /// detailGameObjects entry. Each needs at least that many elements, or the loop in
    /// SetTerrainData throws.
    /// </summary>
    public Color[] dryColor;
    public Color[] healthyColor;
    public float[] noiseSpread;
    public float[] maxHeight;
    public float[] maxWidth;
    public float[] minHeight;
    public float[] minWidth;
    public float[] bendFactor;

    TerrainSettings ts;

    void Awake()
    {
        ts = GameObject.FindGameObjectWithTag("SettingsControl").GetComponent<TerrainSettings>();
    }

    public void SetTerrainData() {
        SplatPrototype[] splats = new SplatPrototype[terrainTextures.Length];
        for (int i = 0; i < terrainTextures.Length; i++) {
            splats[i] = new SplatPrototype();
            splats[i].texture = terrainTextures[i];
            // A tile size of 1 by 1 means each texture repeats every world unit.
            splats[i].tileSize = new Vector2(1, 1);
        }

        DetailPrototype[] details = new DetailPrototype[detailGameObjects.Length];
        for (int i = 0; i < detailGameObjects.Length; i++) {
            details[i] = new DetailPrototype();
            details[i].prototype = detailGameObjects[i];
            details[i].dryColor = dryColor[i];
            details[i].healthyColor = healthyColor[i];
            details[i].noiseSpread = noiseSpread[i];
            details[i].maxHeight = maxHeight[i];
            details[i].maxWidth = maxWidth[i];
            details[i].minHeight = minHeight[i];
            details[i].minWidth = minWidth[i];
            // Each detail uses its prefab mesh and is drawn in grass mode, so it takes the dry and
            // healthy tints and the bend factor.
            details[i].usePrototypeMesh = true;
            details[i].renderMode = DetailRenderMode.Grass;
            details[i].bendFactor = bendFactor[i];
        }



        // PaintSeason assigns both arrays to every terrain tagged "Terrain" and repaints it.
        ts.PaintSeason(splats, details);
    }
}
