/*
 * Coroutine for one laser-eye burst: it plays the sound, fires every eye laser, waits eight
 * seconds, then stops them. If Enable is false, it only stops the lasers and ends at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class EyeballLaserLogic : MonoBehaviour
{
    public List<GameObject> eyelasers = new List<GameObject>();

    public AudioSource LaserAudio;

    public float interval = 5;

    /// <summary>
    /// Cleared by KrakenCoordinator.StopAllAttacks.
    /// </summary>
    public bool Enable = true;

    // Use this for initialization
    void Start()
    {
    }

    public IEnumerator RunWaves()
    {
        for (;;)
        {
            if (!Enable)
            {
                foreach (var laser in eyelasers)
                    laser.GetComponent<laserScript>().StopLaserEyes();
                yield break;
            }

            LaserAudio.Play();
            foreach(var laser in eyelasers)
                laser.GetComponent<laserScript>().FireLaserEyes();

            yield return new WaitForSeconds(8);

            // The burst ends with the lasers and the sound stopped, also when disabled mid-burst.
            foreach(var laser in eyelasers)
                laser.GetComponent<laserScript>().StopLaserEyes();

            LaserAudio.Stop();
            // The loop makes a single pass; KrakenCoordinator starts a new run for each burst.
            break;
        }
    }
}
