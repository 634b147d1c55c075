/*
 * Holds the pause flag that popups set and that flickers, faders and the player read, and loads
 * scenes whose names are built from LevelNr.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameMgr : MonoBehaviour {

    public static GameMgr instance;
    public bool GamePaused { get; private set; }
    public int LevelNr;

	void Start () {
		if(instance == null)
        {
            instance = this;
        }
	}
	
	void Update () {
		
	}

    public void Pause()
    {
        GamePaused = true;
    }

    public void NextLevel()
    {
        // With LevelNr 2 this loads the scene named Level3.
        SceneManager.LoadScene("Level" + (LevelNr + 1));
    }

    public void RestartLevel()
    {
        SceneManager.LoadScene("Level" + LevelNr);
    }


    public void Exit()
    {
        Application.Quit();
    }

    public void Resume()
    {
        GamePaused = false;
    }
}
