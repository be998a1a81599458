/*
 * Button handlers for a modal: Back closes its parent panel with a click sound, and the other
 * opens an external web page and closes the panel.
 */
using UnityEngine;

public class FENRATRAModal : MonoBehaviour
{
    #region Componenets
    private AudioControl soundControl;
    #endregion

    #region StartupAndTeardown
    void Awake()
    {
        soundControl = GameObject.Find("AudioControl").GetComponent<AudioControl>();
    }
    #endregion

    #region UI
    public void Back()
    {
        transform.parent.gameObject.SetActive(false);
        soundControl.ClickSound();
    }

    public void GoFENRATRAHome()
    {
        Application.OpenURL("http://studio.example");
        transform.parent.gameObject.SetActive(false);
    }
    #endregion
}
