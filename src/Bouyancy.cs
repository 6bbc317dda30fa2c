/*
 * While the object is below bouyancyBase, pushes its rigidbody up with force bouyancy × (1 + |y|);
 * at y = -3 with bouyancy 10 that is 40.
 */
using UnityEngine;

public class Bouyancy : MonoBehaviour
{
    public float bouyancyBase;

    public float bouyancy = 10;
    public float constant = 2;

    private void FixedUpdate()
    {
        if (this.gameObject.transform.position.y < bouyancyBase)
        {
            this.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(0, bouyancy * (1 + Mathf.Abs(this.gameObject.transform.position.y)), 0));
        }       
    }
}
