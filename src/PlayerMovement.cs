using UnityEngine;

public class PlayerMovement : MonoBehaviour {
	// Use this for initialization
	public GameObject FireBreath;
	public Transform Pivot;

	public AudioSource MoveAudio;
	void Start () {

		// Every static player value is reset here, so restarting depends on this Start running.
		PlayerGloableConstraints.InitiliseClass();
	}

	// How forcable is the player's movement
	public float moveForce = 10f;

	// How forcable is the player's rotation
	public float turnForce = 40f;

	// The minimum radius the player is rotated around
	public float MinRadius = 10f;
		
	/// <summary>
	/// With MinRadius equal to MaxRadius the boat is held on a single circle around Pivot.
	/// </summary>
	public float MaxRadius = 10f;

	// How quickly to bring the radius of motion back when past the min or max radius bounds
	public float RepairFactor = 0.01f;

	public float Speed = 10f;

	public float GetCurrentSpeed() {
		return GetComponent<Rigidbody>().velocity.magnitude;
	}

	public void FixedUpdate() {

			var moveHorizontal = Input.GetAxis("Horizontal");
			var moveVertical = Input.GetAxis("Vertical");

			Rigidbody rigidbody = GetComponent<Rigidbody>();

			//Forwards Backwards
	 	 	rigidbody.AddRelativeForce(new Vector3(0, 0, moveForce * moveVertical));

			//Input Movement
			rigidbody.AddTorque(new Vector3(0, turnForce * moveHorizontal, 0));

			// Check we are not going too far away from the ship, and if so, bring us back in
			Vector3 delta = (transform.position - Pivot.position);
			// Every frame the distance from Pivot is eased back into MinRadius..MaxRadius, so
			// forces can push the boat outward only briefly.
			delta = EaseTowardRadialBounding(delta, MinRadius, MaxRadius, RepairFactor);

			// Update our position on the disc
			Vector3 translated = Pivot.position + delta;

			// Compute intersection with water
			Vector3 forwards = Vector3.Scale(transform.forward, new Vector3(1, 0, 1)).normalized;
		 	Vector3 right = Vector3.Scale(transform.right, new Vector3(1, 0, 1)).normalized;

 			// Samples water height 2.5 units ahead and behind and 1 unit to each side, to fit the
 			// boat on the surface.
 			float forwardsPos = Whirlpool.GetHeightAt(translated + (forwards * 5f / 2f));
		 	float forwardsNeg = Whirlpool.GetHeightAt(translated - (forwards * 5f / 2f));
		 	float rightPos = Whirlpool.GetHeightAt(translated + (right * 2f / 2f));
		 	float rightNeg = Whirlpool.GetHeightAt(translated - (right * 2f / 2f));

		 	// Compute the mid points (middle height AND the middle, average height between the front-to-back and side-to-side)
		 	translated.y = ((forwardsPos + forwardsNeg) / 2 + (rightPos + rightNeg) / 2) / 2;

		 	// Apply the new position and roation to the transform
			transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(Lerp(forwards, Vector3.up, (forwardsPos - forwardsNeg) / 5f), Lerp(Vector3.up, right, (rightNeg - rightPos) / 2)),  Time.deltaTime * 4);
			transform.position = translated;

          MoveAudio.volume = Mathf.Lerp(0.1f, 1, GetCurrentSpeed() / Speed);

	}

	public void OnParticleCollision( GameObject other) {

		// Flames hurt one point per particle collision, so damage scales with how many particles
		// hit.
		if(other.tag == FireBreath.tag)
		{

			PlayerGloableConstraints.Health--;
			Game.Instance.NotifyDamage(0.2f);
		}
		Debug.Log("Yeah No Thanks To Talrovo!!!");
}


	/// <summary>
	/// Rotates from d0 toward d1 by atan(v) radians via cos and sin, so v is a slope; v = 0 gives d0.
	/// </summary>
	private Vector3 Lerp(Vector3 d0, Vector3 d1, float v) {
		var angle = Mathf.Atan(v);

		return d0 * Mathf.Cos(angle) + d1 * Mathf.Sin(angle);
	}

	// Translates a point radially around an angle (delta about the origin)
	private Vector3 TranslateRadiallyAround(Vector3 delta, Vector3 up, float amount) {

		// A delta of zero length divides by zero.
		float radius = delta.magnitude;

		var lateral = -delta / radius;
		var longitudinal = Vector3.Cross(up, lateral);

		return delta 
				+ (lateral * radius * (1f - Mathf.Cos(amount / radius))) 
				+ (longitudinal * radius * Mathf.Sin( amount / radius));
	}

	// Translates the given point radially inward by the given amount
	private Vector3 TranslateRadiallyInward(Vector3 delta, float amount) {
		float radius = delta.magnitude;
		return delta * (radius - amount) / radius;
	}

	/// <summary>
	/// Interpolation weight repairFactor^fixedDeltaTime; with 0.01 and 0.02 s steps it is about
	/// 0.91, so about 9% of the overshoot is removed per step.
	/// </summary>
	private Vector3 EaseTowardRadialBounding(Vector3 delta, float minRadius, float maxRadius, float repairFactor) {
		var radius = delta.magnitude;
		var targetRadius = Mathf.Clamp(radius, minRadius, maxRadius);
		radius = Mathf.Lerp(targetRadius, radius, Mathf.Pow(repairFactor, Time.fixedDeltaTime));
		return delta.normalized * radius;
	}
}
