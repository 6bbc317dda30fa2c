/*
 * Runs a laser beam that can be switched on and off, sweeps side to side while on, and damages the
 * player on contact. Start caches the beam parts, switches them off and records the resting
 * transform and beam end point. FireLaserEyes and StopLaserEyes switch the beam and restore that
 * recorded state.
 */
using UnityEngine;

public class laserScript : MonoBehaviour {

	private BoxCollider collider;
	private LineRenderer line;
	public ParticleSystem[] laserParticles;

	private Vector3 initPos;
	private Quaternion initRot;
	private Vector3 initLine;
	private float timer;

	public MeshRenderer EyeRenderer;
	public Material InactiveEyeMaterial;
	public Material ActiveEyeMaterial;

	public float frequency = 1;
	public float magnitude = 1;

	
	// Use this for initialization
	void Start () {
		
		line = GetComponent<LineRenderer>();
		collider = GetComponent<BoxCollider>();
		
		SetActive(false);
		
		initPos = transform.localPosition;
		initRot = transform.localRotation;
		initLine = line.GetPosition(1);
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (line.enabled)
		{
			 timer += Time.deltaTime;
			
			 transform.localRotation =	Quaternion.AngleAxis(Mathf.Sin(timer * frequency) * magnitude, Vector3.up) * initRot;
			 // Z scale grows from 0 to 1 over the first half second, so at a timer of 0.25 it is
			 // 0.5 and the beam extends rather than appearing at full length.
			 transform.localScale = new Vector3(1,1,Mathf.InverseLerp(0, 0.5f, timer));
		}
	}


	public void StopLaserEyes()
	{
		SetActive(false);
		
		transform.localPosition = initPos;
		transform.localRotation = initRot;
		line.SetPosition(1, initLine);

		timer = 0;
	}

	public void FireLaserEyes()
	{
		SetActive(true);
		Ray ray = new Ray(transform.position, transform.forward);
		// The end point is 200 units ahead, stored in local space so it follows the sweep.
		line.SetPosition (1, transform.InverseTransformPoint(ray.GetPoint(200)));
		Update();
	}

	void SetActive(bool enable)
	{
		line.enabled = enable;
		collider.enabled = enable;

		foreach (var particle in laserParticles)
		{
			var emission = particle.emission;
			emission.enabled = enable;
		}

		var mats = EyeRenderer.sharedMaterials;
		// Slot 1 of the eye's materials shows the beam state, so the renderer needs at least two
		// materials.
		mats[1] = enable ? ActiveEyeMaterial : InactiveEyeMaterial;
		EyeRenderer.sharedMaterials = mats;
	}

	void OnTriggerEnter(Collider other)
	{
		if (other.tag == "Player")
		{
			PlayerGloableConstraints.Health -= 15;
	        Game.Instance.ScreenOverlay.AddInstance(new Color(1, 0, 0, 0.5f), 0f, 0f, 0f, 1f);
	        Game.Instance.NotifyDamage(1f);
        }
		
	}
}
