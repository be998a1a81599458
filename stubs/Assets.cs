// Stand-in for Unity's terrain (a real heightmap, alphamaps and detail layers) and for the art,
// sound and animation types, which hold state only: nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture2D : Object { }
    public class Sprite : Object { }
    public class Material : Object { }
    public class AudioClip : Object { }

    public class Font : Object
    {
        public Material material = new Material();
    }

    public class Renderer : Component
    {
        public Material sharedMaterial;
    }

    public enum TextAnchor { UpperLeft, MiddleCenter }

    [RequireComponent(typeof(Renderer))]
    public class TextMesh : Component
    {
        public Font font;
        public TextAnchor anchor;
        public int fontSize;
        public Color color = Color.white;
        public string text = "";
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
        readonly List<string> triggers = new List<string>();

        public void SetBool(string name, bool value) { bools[name] = value; }
        public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
        /// <summary>
        /// Triggers only pile up here and nothing clears them, whereas in Unity a trigger is reset
        /// once a transition uses it.
        /// </summary>
        public void SetTrigger(string name) { triggers.Add(name); }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        /// <summary>
        /// isPlaying turns true here and nothing turns it back, whereas in Unity it drops to false
        /// when a non-looping clip ends or the source is stopped.
        /// </summary>
        public void Play() { isPlaying = true; }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
    }

    public enum DetailRenderMode { GrassBillboard, VertexLit, Grass }

    public class SplatPrototype
    {
        public Texture2D texture;
        public Vector2 tileSize;
    }

    public class DetailPrototype
    {
        public GameObject prototype;
        public Color dryColor, healthyColor;
        public float noiseSpread, maxHeight, maxWidth, minHeight, minWidth, bendFactor;
        public bool usePrototypeMesh;
        public DetailRenderMode renderMode;
    }

    public class Terrain : Behaviour
    {
        public TerrainData terrainData;
    }

    /// <summary>Heights are kept as fractions of size.y, indexed [row (z), column (x)] as in Unity.</summary>
    public class TerrainData : Object
    {
        float[,] heights = new float[33, 33];
        float[,,] alphamaps = new float[0, 0, 0];
        int[][,] detailLayers = new int[0][,];
        int alphaRes = 16, detailRes = 32;
        SplatPrototype[] splats = new SplatPrototype[0];
        DetailPrototype[] details = new DetailPrototype[0];
        public Vector3 size = new Vector3(1000, 600, 1000);

        public int heightmapResolution
        {
            get { return heights.GetLength(0); }
            // Any value is taken as given here, whereas Unity rounds it to a power of two plus one
            // and clamps it to its supported range.
            set { heights = new float[value, value]; }
        }
        public int heightmapWidth { get { return heights.GetLength(1); } }
        public int heightmapHeight { get { return heights.GetLength(0); } }

        public int alphamapResolution
        {
            get { return alphaRes; }
            set { alphaRes = value; alphamaps = new float[value, value, alphamapLayers]; }
        }
        public int alphamapWidth { get { return alphaRes; } }
        public int alphamapHeight { get { return alphaRes; } }
        public int alphamapLayers { get { return splats.Length; } }

        public int detailResolution
        {
            get { return detailRes; }
            set { detailRes = value; detailLayers = NewDetailLayers(details.Length); }
        }
        public int detailWidth { get { return detailRes; } }
        public int detailHeight { get { return detailRes; } }

        public SplatPrototype[] splatPrototypes
        {
            get { return splats; }
            set { splats = value; alphamaps = new float[alphaRes, alphaRes, value.Length]; }
        }

        public DetailPrototype[] detailPrototypes
        {
            get { return details; }
            set { details = value; detailLayers = NewDetailLayers(value.Length); }
        }

        int[][,] NewDetailLayers(int count)
        {
            int[][,] layers = new int[count][,];
            for (int i = 0; i < count; i++)
                layers[i] = new int[detailRes, detailRes];
            return layers;
        }

        public void SetHeights(int xBase, int yBase, float[,] values)
        {
            for (int row = 0; row < values.GetLength(0); row++)
                for (int col = 0; col < values.GetLength(1); col++)
                    heights[yBase + row, xBase + col] = Mathf.Clamp01(values[row, col]);
        }

        /// <summary>The height in world units at a heightmap sample.</summary>
        public float GetHeight(int x, int y)
        {
            x = Mathf.Clamp(x, 0, heightmapWidth - 1);
            y = Mathf.Clamp(y, 0, heightmapHeight - 1);
            return heights[y, x] * size.y;
        }

        /// <summary>The slope in degrees at normalized coordinates, from the neighbouring heights.</summary>
        public float GetSteepness(float x, float y)
        {
            int res = heightmapResolution;
            int cx = Mathf.RoundToInt(x * (res - 1)), cy = Mathf.RoundToInt(y * (res - 1));
            float cellX = size.x / (res - 1), cellZ = size.z / (res - 1);
            float dx = (GetHeight(cx + 1, cy) - GetHeight(cx - 1, cy)) / (2 * cellX);
            float dz = (GetHeight(cx, cy + 1) - GetHeight(cx, cy - 1)) / (2 * cellZ);
            return (float)(Math.Atan(Math.Sqrt(dx * dx + dz * dz)) * 180 / Math.PI);
        }

        public void SetAlphamaps(int x, int y, float[,,] map)
        {
            for (int i = 0; i < map.GetLength(0); i++)
                for (int j = 0; j < map.GetLength(1); j++)
                    for (int k = 0; k < map.GetLength(2); k++)
                        alphamaps[y + i, x + j, k] = map[i, j, k];
        }

        public float[,,] GetAlphamaps(int x, int y, int width, int height)
        {
            float[,,] map = new float[height, width, alphamapLayers];
            for (int i = 0; i < height; i++)
                for (int j = 0; j < width; j++)
                    for (int k = 0; k < alphamapLayers; k++)
                        map[i, j, k] = alphamaps[y + i, x + j, k];
            return map;
        }

        public void SetDetailLayer(int xBase, int yBase, int layer, int[,] details)
        {
            for (int i = 0; i < details.GetLength(0); i++)
                for (int j = 0; j < details.GetLength(1); j++)
                    detailLayers[layer][yBase + i, xBase + j] = details[i, j];
        }

        public int[,] GetDetailLayer(int xBase, int yBase, int width, int height, int layer)
        {
            int[,] values = new int[height, width];
            for (int i = 0; i < height; i++)
                for (int j = 0; j < width; j++)
                    values[i, j] = detailLayers[layer][yBase + i, xBase + j];
            return values;
        }
    }
}
