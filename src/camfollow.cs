/*
 * Moves the camera each physics step. It places itself at Offset, rotated to face from a point
 * near the player toward a point between the water-level target and an eased aim taken from
 * gunAim. It then keeps itself above the calm water and adds camera shake. ShakeCamera queues
 * shakes, GetShakeAt sums them, and each step drops the ones that have ended.
 */
using System.Collections.Generic;
using UnityEngine;
public class camfollow : MonoBehaviour {

	public Transform player;
        public Transform target;
        public AimGun gunAim;
        public Vector3 Offset;
        public float stickyness;

	public void Start () {

                // easedTarget is not set here and starts at the origin.
                easedPosition = player.position;
	}

        void FixedUpdate() {


                var targetPoint = target.position;

                targetPoint.y = Whirlpool.GetHeightAt(targetPoint);
                

                easedPosition = Vector3.Lerp(easedPosition, player.position, Time.fixedDeltaTime * stickyness);
                // The aim goal is at most 100 units from the target point toward the gun's aim.
                // Both eased points close fixedDeltaTime*stickyness of their gap each step.
                easedTarget = Vector3.Lerp(easedTarget, Vector3.MoveTowards(targetPoint, gunAim.GetTargetPoint(), 100f), Time.fixedDeltaTime * stickyness);

                var playerPosition = player.position;
                // Mirrors the lag ahead of the player. With the player at (10,0,0) and the eased
                // point at (6,0,0), the estimate is (14,0,0) and the centre becomes (12,0,0).
                var playerEstimation = playerPosition + (player.position - easedPosition);

		var centre = (playerPosition + playerEstimation) / 2;
		var lookCentre = (targetPoint + easedTarget) / 2;

                // Calculate the rotation matrix
                var look = Quaternion.LookRotation(lookCentre - centre, Vector3.up);

                var desPos = centre + look * Offset;

                desPos -= GetShakeAt(Time.time - Time.deltaTime);

                // The floor of 0.15 above the wave-free surface is applied with the previous shake
                // removed, and the current shake is added afterwards.
                desPos.y = Mathf.Max(desPos.y, Whirlpool.GetHeightAt(desPos, wave: false) + 0.15f);

                desPos += GetShakeAt(Time.time);



                // Remove any old shake instances
                for(int i = 0; i < shakes.Count; i++) {
                        if (Time.time > shakes[i].EndTime) {
                                // i-- keeps the index on the element that slid into the removed
                                // slot.
                                shakes.RemoveAt(i--);
                        }
                }

                this.transform.position =  desPos;
                this.transform.LookAt(lookCentre);
        }

        Vector3 easedPosition;
        Vector3 easedTarget;

	
	[System.Serializable]
        struct CameraShakeInstance { 
		public float Intensity;
                public float FadeInDur;
                public float StayDur;
                public float FadeOutDur;
                public float StartTime;

                public float Duration { get { return FadeInDur + StayDur + FadeOutDur; } }
               public float EndTime { get { return StartTime + Duration; } }

        }

        List<CameraShakeInstance> shakes = new List<CameraShakeInstance>();

        Vector3 GetShakeAt(float time) {
                var bounceAway = Vector3.zero;

                for (int i = 0; i < shakes.Count; i++) {
                        var shake = shakes[i];

                        var timeTravelled = time - shake.StartTime;

                        var v = 0f;

                        // The envelope ramps from 0 to 1 over FadeInDur, holds for StayDur, then
                        // falls over FadeOutDur, and clamps to 0 outside that span. For a
                        // NotifySlam shake at intensity 1, 0.25 s in, this gives (1 - 0.15/0.3) *
                        // 0.3 = 0.15.
                        if (timeTravelled < shake.FadeInDur) {
                                v = timeTravelled / shake.FadeInDur;
                        }
                        else if (timeTravelled < shake.FadeInDur + shake.StayDur) {
                                v = 1;
                        }
                        else {
                                v = 1 - ((timeTravelled  - (shake.FadeInDur + shake.StayDur)) / shake.FadeOutDur);
                        }

                        v = Mathf.Clamp01(v) * shake.Intensity;

                        // Offsets along world x and y at 50 and 60 rad/s, scaled by the envelope.
                        bounceAway += new Vector3(Mathf.Sin(time * 50), Mathf.Sin(time * 60)) * v;
                }

                return bounceAway;

        }


        public void ShakeCamera(float intensity = 0.2f, float duration = 0.1f, float delay = 0f, float inDur = 0f, float outDur = 0.3f) {

                shakes.Add(new CameraShakeInstance() { 
			Intensity = intensity,

			// The start time is offset by the delay
                        StartTime = Time.time + delay,

			// The fade in and out durations
                        FadeInDur = inDur,
                        StayDur = duration,
                        FadeOutDur = outDur

                });


        }

}
