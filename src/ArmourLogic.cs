/*
 * Treats the list as a queue of armour plates in which only the first is active. Each frame it
 * retires the front plate once its HitCount reaches MaxHitCount and activates the next one. When
 * none remain, it turns the killshot box into an enabled trigger. Nothing happens until
 * setArmourState(true) is called.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Random = UnityEngine.Random;

public class ArmourLogic : MonoBehaviour
{
    public List<ArmourController> armours = new List<ArmourController>();

    /// <summary>
    /// Enabled as a trigger once all armour is gone
    /// </summary>
    public BoxCollider killshot;


    private bool _enable;

    // Use this for initialization
    void Start()
    {        
    }


    public void setArmourState(bool enable)
    {
        _enable = enable;

        if (_enable)
        {
            if (armours.Count > 0)
                armours[0].SetActive(true);
        }
        else
        {
            if (armours.Count > 0)
                armours[0].SetActive(false);
        }
        
    }

    // Update is called once per frame
    void Update()
    {
        if (!_enable)
            return;
        
        // With MaxHitCount 3, the third hit removes this plate on the next Update.
        if (armours.Count > 0 && armours[0].HitCount >= armours[0].MaxHitCount)
        {
            Destroy(armours[0].gameObject);
            armours.RemoveAt(0);
            if (armours.Count > 0)
                armours[0].SetActive(true);
        }

        if (armours.Count == 0)
        {
            killshot.enabled = true;
            killshot.isTrigger = true;
        }
    }
}
