/*
 * Menu button handlers: play the intro animation state, load build index 1 to start the game, load
 * scene 0 for the menu, or quit.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour 
{
    public Animator Animator;
    public void PlayStartSceneOnClick()
    {
        Animator.Play("TenticalSteal");
    }
    public void StartGame()
    {
        Application.LoadLevel(1);
    }
    public void GotoMenu()
    {
        SceneManager.LoadScene(0);
    }

    public void QuitGame()
    {
        Application.Quit();
    }
    // Use this for initialization
    void Start () 
    {
	}
	
	// Update is called once per frame
	void Update () 
    {
	    
	}
}
