/*
 * Armour plate that counts cannonball hits while active. Its counters show green when it is active
 * and red otherwise. A hit while active plays a squeal, flashes the parent HitDamage and removes
 * the front counter. Every cannonball that touches the plate is destroyed, and ArmourLogic reads
 * HitCount to retire it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class ArmourController : MonoBehaviour
{
    public int HitCount = 0;
    public bool isActive = false;
    public Material greenMaterial;
    public Material redMaterial;
    public List<GameObject> counters = new List<GameObject>();
    public int MaxHitCount = 3;

    // Use this for initialization
    void Start()
    {
        foreach (var counter in counters)
        {
            counter.GetComponent<MeshRenderer>().material = redMaterial;
        }
    }

    public void SetActive(bool active)
    {
        isActive = active;
        foreach (var counter in counters)
        {
            counter.GetComponent<MeshRenderer>().material = isActive ? greenMaterial : redMaterial;
        }
    }

    void OnTriggerEnter(Collider other)
    {

        if (other.tag == "Cannonball")
        {
            if (isActive)
            {
                // Any exception from the sound or the flash is swallowed, so the hit is still
                // counted.
                try
                {
                    Game.Instance.PlaySqueal();

                    HitDamage hit = this.GetComponentInParent<HitDamage>();
                    if (hit != null) hit.NotifyHit();
                } catch 
                {

                }


                HitCount = HitCount + 1;

                // A hit after the last counter has gone still counts and still eats the ball.
                if (counters.Count > 0)
                {
                    Destroy(counters[0]);
                    counters.RemoveAt(0);
                }
            }
            // Runs for inactive armour too, so no cannonball passes through a plate.
            Destroy(other.gameObject);
        }
    }
}
