/*
 * Moves a cannonball along a fixed curve from the point where it spawned. When it drops below the
 * water it splashes and is destroyed; a trigger touch spawns an explosion and plays the hit sound.
 * Each ball lives at most five seconds.
 */
using UnityEngine;


public class CannonBallMover : MonoBehaviour
{

    public GameObject Splash;
    public GameObject Exsplosion;

    Vector3 startPosition;

    float timer;


    public float CannonBallSpeed { get; set; }

    // Use this for initialization
    void Start()
    {
        startPosition = transform.position;

        Destroy(gameObject, 5);
    }

    // Update is called once per frame
    void Update()
    {
        timer = timer + Time.deltaTime;

        // The drop grows with time squared: at speed 10, after 1 s the ball is 10 units forward
        // and 2 units down.
        transform.position = startPosition + transform.forward * timer * CannonBallSpeed + Vector3.down * CannonBallSpeed/5 * Mathf.Pow(timer, 2);


        if (Whirlpool.GetHeightAt(this.transform.position, true) > transform.position.y)
        {
            GameObject go = GameObject.Instantiate(Splash);
            // The splash is placed 15 units lower and removed after three seconds.
            go.transform.position = transform.position + Vector3.up * -15f;
            Destroy(gameObject);
            Destroy(go.gameObject, 3);
            Game.Instance.WaterSplash.Play();
        }
    }

    public void OnTriggerEnter(Collider other)
    {
        GameObject.Instantiate(Exsplosion, transform.position, Quaternion.identity);
        Game.Instance.KrakenHitSound.Play();

    }
}
