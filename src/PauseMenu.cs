/*
 * Escape toggles a pause overlay by disabling the player's interaction and movement scripts, not
 * by stopping time. Unpause is public so a menu button can resume play.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseMenu : MonoBehaviour
{

    public GameObject character;
    public GameObject pauseMenu;

    public bool isPaused;

    /// <summary>
    /// When this is false, Escape does nothing, either to pause or to unpause.
    /// </summary>
    public bool canPause = true;

    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        if(Input.GetKeyDown(KeyCode.Escape) && canPause)
        {
            if(!isPaused)
            {
                // Disabled components receive no Update calls, so E presses, walking animation and
                // movement input are ignored while paused.
                character.GetComponent<Character_Anims>().enabled = false;
                character.GetComponent<TPMPlayerMove>().enabled = false;

                pauseMenu.SetActive(true);
                isPaused = true;
            }

            else
            {
                Unpause();
            }
        }
    }

    public void Unpause()
    {
        character.GetComponent<Character_Anims>().enabled = true;
        character.GetComponent<TPMPlayerMove>().enabled = true;

        pauseMenu.SetActive(false);
        isPaused = false;
    }
}
