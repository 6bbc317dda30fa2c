/*
 * Chooses the kraken's attacks. After three seconds in the level, whenever no attack is running it
 * picks one of five at random, avoiding a repeat, and runs it through InvokeCoroutine. Meanwhile
 * it slowly turns along the horizontal line between the boat and itself.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class KrakenCoordinator : MonoBehaviour
{
    public Animator Animator;

    public EyeballLaserLogic Eyeballs;
    public MissileLauncherLogic Missiles;
    public TentacleLogic Tentacles;
    public FireBreathController FireBreath;
    public vulnerableState vulnerable;

    private IEnumerator coroutine;

    private int lastState;
    private int lastAttack = -1;

    // Update is called once per frame
    public void Update()
    {
        if (Time.timeSinceLevelLoad < 3)
            return;

        if (coroutine == null)
        {

            int attack = lastAttack;

            // Up to 100 draws are made to get an attack different from the last one; after that, a
            // repeat is kept.
            for (int i = 0; i < 100; i++)
            {
                attack = Random.Range(0, 5);

                if (attack != lastAttack)
                    break;
            }
            lastAttack = attack;

            switch (attack)
            {
                case 0:
                    StartCoroutine(InvokeCoroutine(Eyeballs.RunWaves()));
                    break;
                case 1:
                    StartCoroutine(InvokeCoroutine(Missiles.StageredFire()));
                    break;
                case 2:
                    StartCoroutine(InvokeCoroutine(Tentacles.DropTenatcles()));
                    break;
                case 3:
                    StartCoroutine(InvokeCoroutine(FireBreath.RunWaves()));
                    break;
                case 4:
                    StartCoroutine(InvokeCoroutine(vulnerable.Lure()));
                    break;
            }
        }

        Vector3 targetDir = transform.position - Game.Instance.Boat.transform.position;
        targetDir.y = 0;
        // The Lerp factor of 0.1 × deltaTime makes the turn gradual.
        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(targetDir, Vector3.up), Time.deltaTime * 0.1f);
    }

    public void StopAllAttacks()
    {
        GetComponent<EyeballLaserLogic>().Enable = false;
        GetComponent<MissileLauncherLogic>().Enable = false;
        GetComponent<TentacleLogic>().Enable = false;
    }

    IEnumerator InvokeCoroutine(IEnumerator enumerable)
    {
        // Holding the enumerator marks an attack as in progress; Update starts no other attack
        // until this one finishes and the field is reset to null.
        coroutine = enumerable;
        while (coroutine.MoveNext())
        {
            yield return coroutine.Current;
        }
        coroutine = null;
    }
}
