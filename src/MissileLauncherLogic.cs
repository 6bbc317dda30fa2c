/*
 * Spawns missiles at each launcher's position and rotation, aimed at the object tagged Player.
 * RunWaves waits startWait, then fires one missile per launcher every waveWait seconds until
 * Enable is false at the top of a loop; StageredFire instead spaces the launchers startWait apart.
 * Only the first entry of missileTypes is used, so that list must not be empty. Neither coroutine
 * runs unless other code starts it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MissileLauncherLogic : MonoBehaviour {


        public List<GameObject> missileLaunchers = new List<GameObject>();
        public List<GameObject> missileTypes = new List<GameObject>();
        public float startWait = 1f;
        // The amount of time between each wave
        public float waveWait = 10f;

        public bool Enable = true;

        // Use this for initialization
        void Start () {

        }

        public IEnumerator RunWaves() {
                yield return new WaitForSeconds(startWait);
                while (true) {
                        // Checked once per wave, so clearing Enable stops the loop only after the
                        // current wait ends.
                        if (!Enable) { yield break; }
                        SimultaneousFire();

                        yield return new WaitForSeconds(waveWait);
                }
        }

        // Launch the missiles one after another
        public IEnumerator StageredFire() {
                foreach (GameObject launcher in missileLaunchers) {

                        var go = Instantiate(missileTypes[0], launcher.transform.position, launcher.transform.rotation);
                        go.GetComponent<MissileController>().target = GameObject.FindWithTag("Player");

                        yield return new WaitForSeconds(startWait);
                }
        }

        void SimultaneousFire() {
                foreach (GameObject launcher in missileLaunchers) {

                        var go = Instantiate(missileTypes[0], launcher.transform.position, launcher.transform.rotation);
                        go.GetComponent<MissileController>().target = GameObject.FindWithTag("Player");
                }
        }
}
