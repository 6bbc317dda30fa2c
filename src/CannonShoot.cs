using UnityEngine;

public class CannonShoot : MonoBehaviour
{
    /// <summary>
    /// Projectile
    /// </summary>
    public GameObject Projectile;

    /// <summary>
    /// How long you need to wait between calling cannon shoot
    /// </summary>
    public float CoolDownTime;
        
    /// <summary>
    /// Speed of the cannon ball
    /// </summary>
    public float CannonBallSpeed;

    /// <summary>
    /// Muzzle flash effect
    /// </summary>
    public ParticleSystem MuzzleFlash;

    /// <summary>
    /// Sound played when firing
    /// </summary>
    public AudioSource ShootAudio;

    private float _timer;
    private PlayerMovement movement;
    
    // Use this for initialization
    void Start()
    {
        _timer = 0;

        ChadsCoolGlobles.CannonBoy = this.gameObject;
    }

    // Update is called once per frame
    void Update()
    {
        // Fires while the mouse is held, at most once per CoolDownTime, and only with ammo left.
        if (Input.GetMouseButton(0) && _timer > CoolDownTime && PlayerGloableConstraints.Ammo > 0)
        {
            // Spawns 3 units ahead of the muzzle.
            GameObject go = GameObject.Instantiate(Projectile, transform.position + transform.forward * 3, transform.rotation);

            go.GetComponent<CannonBallMover>().CannonBallSpeed = CannonBallSpeed;
            _timer = 0;

            PlayerGloableConstraints.Ammo--;
            MuzzleFlash.Play();
            ShootAudio.Play();
        }

         // The timer always advances, so the first shot is available once CoolDownTime has passed.
         _timer = _timer + Time.deltaTime;   
    }


}
