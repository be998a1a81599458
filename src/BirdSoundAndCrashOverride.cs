/*
 * Per-bird crash and glide settings; AvianPlayerController reads crash and crashSound when the
 * bird crashes.
 */
using UnityEngine;

public class BirdSoundAndCrashOverride : MonoBehaviour
{
    public bool crash, glide, crashBehaviour, playFeathers = true;
    public AudioClip crashSound, glideSound;
}
