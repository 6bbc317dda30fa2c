/*
 * Tracks the end of the fight. Zero health fades the screen to black and loads GameLost after a
 * second. Execute disarms the kraken, fades out and marks a win; the object then sinks until it is
 * 70 units under the water, and GameWon loads.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Random = UnityEngine.Random;

public class BreakfastTime : MonoBehaviour {

    public enum GameStates { None, Lost, Won }

    GameStates gameState;
    float gameStateTime;

    public float TimeSinceGameState { get { return Time.time - gameStateTime; } }

    bool isLost { get { return gameState == GameStates.Lost; } }
    bool isWin { get { return gameState == GameStates.Won; } }

    public GameObject killshot;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
		if (isWin)
		{
			// Sinks one unit per frame until the object sits 70 units below the water surface.
			if (Whirlpool.GetHeightAt(gameObject.transform.position, true) < (gameObject.transform.position + Vector3.up * 70).y)
			{
				gameObject.transform.position -= Vector3.up;
			}
			else if (TimeSinceGameState > 2)
			{
				SceneManager.LoadScene("GameWon");
			}
		}
		if (isLost && TimeSinceGameState > 1)
		{
			SceneManager.LoadScene("GameLost");
		}
		if (PlayerGloableConstraints.Health <= 0 && gameState == GameStates.None)
		{
			// Fades in over one second, then holds black for 100 seconds.
			Game.Instance.ScreenOverlay.AddInstance(Color.black, 100f, 0.0f, 1.0f, 0.0f);
			SetGameState(GameStates.Lost);
		}
	}

    [ContextMenu("Win Game")]
    public void Execute()
    {
        GetComponent<ArmourLogic>().setArmourState(false);
        GetComponent<KrakenCoordinator>().StopAllAttacks();
        GetComponent<KrakenCoordinator>().enabled = false; 
        GetComponent<Animator>().enabled = false;
        SetGameState(GameStates.Won);
        Game.Instance.ScreenOverlay.AddInstance(Color.black, 100f, 1f, 1f, 0.0f);
    }

    /// <summary>
    /// Only the first outcome sticks; later calls are ignored.
    /// </summary>
    void SetGameState(GameStates state)
    {
        if (gameState != GameStates.None)
            return;
        gameState = state;
        gameStateTime = Time.time;
    }
}
