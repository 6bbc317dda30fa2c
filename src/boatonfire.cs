/*
 * Keeps a fire effect off at start. On every frame while the shared health is below 50, it turns
 * the effect on at 10 particles per second with start size 0.4; nothing here turns it back off.
 */
using UnityEngine;

public class boatonfire : MonoBehaviour {
        public ParticleSystem fire;




        // Use this for initialization
        void Start () {
                var emission = fire.emission;
                emission.enabled = false;

        }
	
	// Update is called once per frame
	void Update () {
	        if (PlayerGloableConstraints.Health < 50)
                {

                        var emission = fire.emission;
                        emission.rateOverTime = 10;
                        emission.enabled = true;

                        var main = fire.main;
                        main.startSize = 0.4f;

                }
	}
}
