/*
 * Steers a rigidbody with W, A, S and D each physics step. W and S push it along its own forward
 * axis by moveForce, and A and D turn it about the world vertical axis by turnForce.
 */
using UnityEngine;

public class moveBoat : MonoBehaviour {
    
    public float moveForce = 10;
    public float turnForce = 40;
    
    // Forces are added each physics step, so they do not depend on the frame rate.
    void FixedUpdate () {
        if(Input.GetKey(KeyCode.W)) {
            gameObject.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(0, 0, moveForce), ForceMode.Force);
        }
        if(Input.GetKey(KeyCode.S)) {
            gameObject.GetComponent<Rigidbody>().AddRelativeForce(new Vector3(0, 0, -moveForce), ForceMode.Force);
        }
        
        if(Input.GetKey(KeyCode.A)) {
            gameObject.GetComponent<Rigidbody>().AddTorque(new Vector3(0, -turnForce, 0), ForceMode.Force);
        }
        if(Input.GetKey(KeyCode.D)) {
            gameObject.GetComponent<Rigidbody>().AddTorque(new Vector3(0, turnForce, 0), ForceMode.Force);
        }
    }
}
