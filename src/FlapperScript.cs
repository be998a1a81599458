using UnityEngine;

public class FlapperScript : MonoBehaviour
{
    AudioSource aud;
    // Start is called before the first frame update
    void Start()
    {
        aud = this.GetComponent<AudioSource>();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void Flap(){
        // Restarts the clip from the beginning if it is already playing.
        aud.Play();
    }
}
