/*
 * Drives a tentacle's animation through three states and tracks where it meets the water. SetState
 * records the time and sets the Animator's Raised and Slammed flags, and Update falls back to
 * Waiting six seconds after any other state is entered. Each LateUpdate moves the wake ring to the
 * point where the bone chain crosses the water surface and, while the splash particles play,
 * slides them along the bones. The public Notify methods shake the camera, play the splash sound,
 * start the particles or reset the state.
 */
using UnityEngine;

public class TentacleController : MonoBehaviour {


        public Animator animator;

        Vector3 originalPos;
        bool isDropping = false;

        public AudioSource TentacleSplash;

        public Transform[] Bones;

        public WakeRing Wake;

        public ParticleSystem SplashParticles;

        public States State;
        public float TimeSinceStateChange { get { return Time.time - stateChangeTime; } }
        float stateChangeTime;
        // Use this for initialization
        void Start () {
                originalPos = transform.position;

        }
        public enum States {
                Waiting, Raised, Slammed
        }
	
        public void SetState(States state) {
                State = state;
                stateChangeTime = Time.time;
                // Relies on enum order: both Raised and Slammed set Raised, so reordering States
                // changes the animation.
                animator.SetBool("Raised", state >= States.Raised);
                animator.SetBool("Slammed", state == States.Slammed);
        }

        public float MoveSpeed = 1;

    	public float frequency = 1.0f;
        public float magnitude = 6.0f;
        public float phase = 0.45f;

    	// Update is called once per frame
        void Update () {


                
                if (State != States.Waiting && TimeSinceStateChange > 6) {

                        SetState(States.Waiting);
                }

        }

        public void LateUpdate() {

                // Get the position

                var splashPosition = GetWaterIntersection();
                Wake.transform.position = splashPosition;


                // Update the splash particles
                if (SplashParticles.isPlaying) {
                        var timeT = SplashParticles.time / SplashParticles.main.duration;
                        // Maps playback progress onto bone segments. With 5 bones at half
                        // duration, boneT is 2.5, which places the particles halfway between bones
                        // 2 and 3; in the last segment the index check leaves them where they are.
                        var boneT = timeT * Bones.Length;

                        var bone = Mathf.FloorToInt(boneT);

                        if (bone + 1 < Bones.Length) {
                                var low = Bones[bone];
                                var high = Bones[bone + 1];

                                SplashParticles.transform.position = Vector3.Lerp(low.position, high.position, boneT - bone) + Vector3.down * 3f;
                        }
                }
        }


        Vector3 GetWaterIntersection(float heightOffset = 0f) {


                int currentBoneIndex = 1;  // SKip the first bone
                // Stops at the first bone above the water, or at the last bone if none is above
                // it; this needs at least two bones.
                for (; currentBoneIndex < Bones.Length - 1;  currentBoneIndex++) {
                        var bone = Bones[currentBoneIndex];
                        if (bone.transform.position.y > Whirlpool.GetHeightAt(bone.transform.position)) {
                                break;
                        }
                }

        
                var prevBone = Bones[currentBoneIndex - 1];
                var currentBone = Bones[currentBoneIndex];
                

                // Finds where the height above water crosses zero between the two bones. At -2 and
                // +6 the result is 0.25, a quarter of the way from the lower bone; InverseLerp
                // clamps the result to 0..1.
                var t = Mathf.InverseLerp(prevBone.position.y - (Whirlpool.GetHeightAt(prevBone.position) + heightOffset), currentBone.position.y - (Whirlpool.GetHeightAt(currentBone.position) + heightOffset), 0);

                return Vector3.Lerp(prevBone.position, currentBone.position, t);
        }

        public void NotifySlam(float intensity) {
                Game.Instance.Camera.ShakeCamera(0.3f * intensity, 0.1f, 0f, 0, 0.3f);

                if(intensity >= 0.9f) {
                       TentacleSplash.Play();
                }
        }

        public void NotifyDropped() {
                SetState(States.Waiting);
        }

        public void NotifySplashBegin() {
                SplashParticles.Play();
        }

        public void OnTriggerEnter(Collider other)
        {
                if (other.tag == "Player")
                {
                        PlayerGloableConstraints.Health -= 6f;
                        Game.Instance.NotifyDamage(1);

                }
                if (other.tag == "Cannonball")
                {

                        Destroy(other.gameObject);

                }
        }
}
