/*
 * Scene-wide hub reached through Instance. It provides camera shake on damage, random kraken
 * squeals, and the shared sounds and screen overlay; pressing Escape returns to scene 0.
 */
using UnityEngine;
using UnityEngine.SceneManagement;



public class Game : MonoBehaviour {
    public static Game Instance { get; private set; }

    public camfollow Camera;

    public PlayerMovement Boat;

    public ColourStack ScreenOverlay;

    public AudioSource WaterSplash;
    public AudioSource KrakenHitSound;

    public AudioSource[] KrakenSqueals;

    /// <summary>
    /// Instance is set when Unity constructs the component, so the most recently constructed Game
    /// wins.
    /// </summary>
    public Game() { Instance = this; }

    public void NotifyDamage(float intensity = 1)
    {
        Camera.ShakeCamera(0.2f * intensity, 0.4f, 0, 0, 0.3f);
    }

    public void PlaySqueal()
    {
        KrakenSqueals[Random.Range(0, KrakenSqueals.Length)].Play();
    }

    public void Update()
    {
		if (Input.GetKey(KeyCode.Escape))
		{
			SceneManager.LoadScene(0);
		}
    }
}
