/*
 * Publishes the latest AudioManager to wake as aud, holding background clips.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public static AudioManager aud;
    public AudioClip[] BGAudio;

    void Awake ()
    {
        aud = this;
    }
}
