/*
 * Plays a wind effect. Start caches the Player-tagged object and the child AudioSource and
 * ParticleSystem, and PlayWind moves this object to the player before starting both.
 */
using UnityEngine;

public class WindScript : MonoBehaviour {

    private GameObject player;
    private ParticleSystem windParticles;
    private AudioSource windNoise;
    // Use this for initialization
    void Start () {
        player = GameObject.FindGameObjectWithTag("Player");
        windNoise = GetComponentInChildren<AudioSource>();
        windParticles= GetComponentInChildren<ParticleSystem>();
    }
	
	// Update is called once per frame
	void Update ()
    {
        // The U key plays only the sound, without the particles or the move.
        if (Input.GetKeyDown(KeyCode.U))
        {
            windNoise.Play();
        }   
	}
    public void PlayWind()
    {
        // A world position is written into localPosition, so the two match only when the parent
        // has no offset, rotation or scale.
        transform.localPosition = player.transform.position;
        windNoise.Play();
        windParticles.Play();
        Debug.Log("wind");
    }
}
