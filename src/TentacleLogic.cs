/*
 * DropTenatcles slams each tentacle with even odds, then polls every frame until all tentacles are
 * back in Waiting, which they reach through their six-second timeout or NotifyDropped. It then
 * waits two more seconds, so a caller can yield on it to pace attacks.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TentacleLogic : MonoBehaviour {

        public List<TentacleController> tentacles = new List<TentacleController>();

        public bool Enable = true;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

        public IEnumerator DropTenatcles() {

                if (!Enable) { yield break; }

                foreach (var tentacle in tentacles) {
                        // If every tentacle is skipped, the loop below ends on its first check.
                        if (UnityEngine.Random.value < 0.5) { continue; }

                        tentacle.SetState(TentacleController.States.Slammed);
                }

                while (true) {
                        bool hasActiveTentacles = false;


                        for (int i = 0; i < tentacles.Count; i++) {
                                if (tentacles[i].State != TentacleController.States.Waiting) {
                                        hasActiveTentacles = true;
                                }
                        }

                        if (!hasActiveTentacles) { break; }

                        yield return new WaitForEndOfFrame();
                }

                yield return new WaitForSeconds(2);

        }
}
