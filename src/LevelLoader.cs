using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using System.Linq;

/// <summary>
/// Shows loading progress on a slider while scene 1 loads in the background.
/// </summary>
public class LevelLoader : MonoBehaviour
{
    public GameObject screenFader;
    public Slider slider;

    private AsyncOperation asyncOp;
    private static bool created = false;

    //The awake method is why we can only load the first scene as when the app starts in Title everything is Loaded in setup in fear that
    //somewhere, somewhen it will be needed to access, once the game is recreated with another scene and loads a new player and stuff
    //the first loader will not have access to the new instances used for the game. so we put the LevelLoader due to its removed importance
    //in the DontDestroyOnLoad() so we dont have to reattach the the object to the components in the properties like screenFader.

    //call this method from any script with an instance of it attcached to load a new level
    //look in console to see when the awake/startup is called. ;;is when an object is first created on that scene when you exit that scene

    private void Awake()
    {
        // Only the first instance is kept across scene loads. Later instances still run Start and
        // start loading.
        if (!created)
        {
            DontDestroyOnLoad(this.gameObject);
            created = true;
        }

        Debug.Log("Awake");
    }

    // Use this for initialization
    void Start()
    {
        LoadLevel();
    }

    public void LoadLevel()
    {
        StartCoroutine(_loadingScreen());
    }

    IEnumerator _loadingScreen()
    {
        asyncOp = SceneManager.LoadSceneAsync(1);
        // With activation held back, Unity stops progress at 0.9. The slider therefore moves from
        // 0 to 0.9, then jumps to full when activation is allowed.
        asyncOp.allowSceneActivation = false;

        while (!asyncOp.isDone)
        {
            slider.value = asyncOp.progress;
            if (asyncOp.progress == 0.9f)
            {
                slider.value = 1.0f;
                asyncOp.allowSceneActivation = true;
            }

            yield return null;
        }
    }
}
