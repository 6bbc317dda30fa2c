using UnityEngine;

/// <summary>
/// Ammo crate that floats on the water surface and gives 2 ammo to the player on contact.
/// </summary>
public class CrateController : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        Vector3 pos = transform.position;
        pos.y = Whirlpool.GetHeightAt(transform.position, true);
        transform.position = pos;
    }

    void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Destroy(gameObject);
            PlayerGloableConstraints.Ammo += 2;
        }
    }
}
