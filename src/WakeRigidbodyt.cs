using UnityEngine;

/// <summary>
/// Wakes the rigidbody every frame so it keeps getting physics updates even when still.
/// </summary>
public class WakeRigidbodyt : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	        GetComponent<Rigidbody>().WakeUp();
	}
}
