/*
 * Flies a missile in two phases. For launchDuration seconds after spawning, it turns toward world
 * up and is pushed forward. After that it steers toward an aim point scattered around the target,
 * picking a new point every frame until it comes within homingThresh; then a reticle is spawned
 * there and the point stays fixed, so the reticle instance also marks that the aim is locked. The
 * missile is removed when it drops below the water surface, touches the player or meets a
 * cannonball, and OnDestroy removes the reticle on each of these paths.
 */
using UnityEngine;
public class MissileController : MonoBehaviour {

        Transform targetTransform;
        public GameObject target;
        public GameObject Splash;

        public ParticleSystem trail;
        public float speed = 200.0f;
        private float launchDuration = 3f;
        private bool hasLaunched = false;
        private float launchTimer;

        public float homingAccuracy;
        
        public float rotationRate = 100.0f;
        public float homingThresh = 50f;
        public MeshRenderer Reticle;
        MeshRenderer reticleInstance;
        float reticleCreateTime;

        Vector3 targetPoint;
        // Use this for initialization
        void Start () {

                
                this.GetComponent<Rigidbody>().AddForce(transform.forward * 300);
                // target must be assigned before Start runs, as the launcher does right after
                // Instantiate. Update also reads target directly to get the player's speed.
                targetTransform = target.transform;                
        }
	
	// Update is called once per frame
	void Update () {
                // With no target, Update stops entirely, including the underwater check at its
                // end.
                if (targetTransform == null) {
                        return;
                }
                
                if (!hasLaunched) {
                        launchTimer += Time.deltaTime;
                        Quaternion newRotation = Quaternion.LookRotation(Vector3.up);

                        transform.rotation = Quaternion.RotateTowards(transform.rotation, newRotation, 600f * Time.deltaTime);

                        GetComponent<Rigidbody>().AddForce(transform.forward * 5);
                        if (launchTimer >= launchDuration) {
                                hasLaunched = true;
                        }   
                        

                } else {
                        // If we dont have intstanced the reticle and we havent picked a target yet, do it now
                        if (reticleInstance == null) {
                                var player = target.GetComponent<PlayerMovement>();
                                // The ratio of the player's current speed to its Speed setting
                                // sizes the scatter as clamp(ratio*50, 5, 50). At 5 of 10 the
                                // point lands within 25 units, a still player gives 5, and any
                                // ratio of 1 or more gives 50.
                                homingAccuracy = player.GetCurrentSpeed() / player.Speed;
                                targetPoint = targetTransform.position + Vector3.Scale(Random.insideUnitSphere, new Vector3(1, 0, 1)) * Mathf.Clamp(homingAccuracy * 50f, 5f, 50f);
                                // Two units below the surface, so a missile that reaches the point
                                // ends up below the water and the splash check at the end of
                                // Update fires.
                                targetPoint.y = Whirlpool.GetHeightAt(targetPoint) - 2;
                        }


                        Vector3 direction = targetPoint - transform.position;
                        if (reticleInstance == null && direction.magnitude < homingThresh) {
                                reticleInstance = Instantiate(Reticle, targetPoint, Quaternion.identity);
                        }

                        Quaternion newRotation = Quaternion.LookRotation(direction);

                        transform.rotation = Quaternion.RotateTowards(transform.rotation, newRotation, rotationRate * Time.deltaTime);

                        // Far away, the missile flies along its nose at speed*5, so rotationRate
                        // limits how sharply it turns. Below 20 units, InverseLerp blends toward
                        // flying straight at the point; for example, 10 units away the velocity is
                        // half of each.
                        GetComponent<Rigidbody>().velocity = Vector3.Lerp(direction.normalized * speed * 5, transform.forward * speed * 5, Mathf.InverseLerp(0, 20, direction.magnitude));
                }
                if (Whirlpool.GetHeightAt(transform.position) > transform.position.y) {

                var ob = Instantiate(Splash);
                ob.transform.position = transform.position + new Vector3(0,-15,0);

                // Detached first so the trail's particles outlive the missile.
                DeparentTrail();
                Destroy(gameObject);
                Destroy(ob.gameObject, 3);
                Game.Instance.WaterSplash.Play();
                }
        }

        public void OnDestroy() {
                if (reticleInstance != null) {
                        Destroy(reticleInstance.gameObject);
                }
        } 

        void DeparentTrail() {
                trail.transform.SetParent(null);
                var em = trail.emission;
                em.enabled = false;

                Destroy(trail.gameObject, 3);
        }

        void OnTriggerEnter(Collider other) {
                if (other.tag == "Player") {
                        DeparentTrail();
                        Destroy(gameObject);
                        PlayerGloableConstraints.Health -= 8;
                        Game.Instance.NotifyDamage(0.5f);
                        Game.Instance.ScreenOverlay.AddInstance(new Color(1, 1, 1, 0.5f), 0, 0, 0, 0.3f);
                }
                // A cannonball hit removes both the cannonball and the missile.
                if (other.tag == "Cannonball") {

                        DeparentTrail();
                        Destroy(other.gameObject);
                        Destroy(gameObject);
                }
        }
	        public void SetTarget(Transform targetPos) {
		targetTransform = targetPos;
	}
}
