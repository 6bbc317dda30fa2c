using UnityEngine;

public class killshot : MonoBehaviour {

        public BreakfastTime bossController;


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter (Collider other) {
		// Any cannonball entering this trigger calls the boss controller.
		if (other.tag == "Cannonball"){
			bossController.Execute();
		}
	}
}
