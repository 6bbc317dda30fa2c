using UnityEngine;

public class flamethrowerControl : MonoBehaviour {


        /// <summary>
        /// Only holds a reference to the fire particle system.
        /// </summary>
        public ParticleSystem fire;

	// Use this for initialization
	void Start () {
        
        }
	
	// Update is called once per frame
	void Update () {
     

	}
}
