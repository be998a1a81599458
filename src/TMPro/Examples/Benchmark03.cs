/*
 * Spawns NumberOfNPC text objects once in Start, each a yellow "@" at size 96 placed at the world
 * origin. A SpawnType of 0 creates TextMeshPro components; any other value creates legacy TextMesh
 * components that draw with TheFont.
 */
using UnityEngine;

namespace TMPro.Examples
{
    public class Benchmark03 : MonoBehaviour
    {
        public int SpawnType;
        public int NumberOfNPC = 12;
        public Font TheFont;


        void Awake()
        {
        }

        // Use this for initialization
        void Start()
        {
            // With the default NumberOfNPC of 12, twelve objects end up stacked on the same spot;
            // zero or a negative count spawns nothing.
            for (int i = 0; i < NumberOfNPC; i++)
            {
                // Only 0 selects TextMeshPro; every other value, negatives included, takes the
                // TextMesh branch.
                if (SpawnType == 0)
                {
                    // Set Next Text to be a TMP Text
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0f, 0, 0);

                    TextMeshPro text = go.AddComponent<TextMeshPro>();
                    text.alignment = TextAlignmentOptions.Center;
                    text.fontSize = 96;
                    text.text = "@";
                    text.color = new Color32(255, 255, 0, 255);
                }
                else
                {
                    GameObject go = new GameObject();
                    go.transform.position = new Vector3(0f, 0, 0);


                    TextMesh textMesh = go.AddComponent<TextMesh>();
                    // TheFont must be assigned in the Inspector; the renderer's material is set
                    // from the font so the glyphs draw with that font's texture.
                    textMesh.GetComponent<Renderer>().sharedMaterial = TheFont.material;
                    textMesh.font = TheFont;
                    textMesh.anchor = TextAnchor.MiddleCenter;
                    textMesh.fontSize = 96;
                    textMesh.color = new Color32(255, 255, 0, 255);
                    textMesh.text = "@";
                }
            }

        }
    }
}
