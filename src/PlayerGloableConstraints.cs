using UnityEngine;

public static class PlayerGloableConstraints {

	//The health of the player from 0 to 100
	private static float _health = 100f;

	//The amount of time the prayer want to chill after shooting
	public static float ShootCoolDownTime = 1f;

	//Player Ammunition
	public static float Ammo = 10f;

	private static GameObject waterTention;
	private static GameObject HealthBubbles;

	//Players health is constrainted
	public static float Health {
		get {
			return _health;
		}
		set {
				_health = Mathf.Clamp(value, 0f, 100f); 
				// The fill and the bubble lifetime both use health scaled to 0..1; at 50 health
				// the lifetime is 2.25.
				waterTention.GetComponent<MeshRenderer>().material.SetFloat("_Fill", _health / 100);
				HealthBubbles.GetComponent<ParticleSystem>().startLifetime = Mathf.Lerp(0.5f, 4, _health / 100);

		}
	}

	//When the game starts, call this to setup
	public static void InitiliseClass() {

		waterTention = GameObject.Find("waterTention");
		HealthBubbles = GameObject.Find("HealthBubbles");

		// Sets the start values through the Health setter, which is why it must run after the two
		// lookups.
		SetToStartupConstriants();



	}

	//Use for restarting the game and set writen player track constraints to basic
	public static void SetToStartupConstriants() {
		Health = 100f;
		ShootCoolDownTime = 1f;
		Ammo = 10f;

	}



}
