/*
 * Coroutine for a fire-breath attack: it raises the kraken through its Animator, emits fire with
 * sound for three seconds, then lowers the kraken and stops both.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class FireBreathController : MonoBehaviour
{
    public ParticleSystem FireBreath;

    public AudioSource LaserAudio;

    public IEnumerator RunWaves()
    {
        KrakenCoordinator kraken = GetComponentInParent<KrakenCoordinator>();
        kraken.Animator.SetBool("Raised", true);
        LaserAudio.Play();
        var emission = FireBreath.emission;
        emission.enabled = true;
        yield return new WaitForSeconds(3);
        emission.enabled = false;
        kraken.Animator.SetBool("Raised", false);
        LaserAudio.Stop();
    }
}
