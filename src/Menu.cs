using UnityEngine;
using UnityEngine.SceneManagement;

public class Menu : MonoBehaviour
{
    [SerializeField] private GameObject pauseMenu;

    void Update()
    {
        // Scenes without a pause menu skip Escape handling entirely.
        if (pauseMenu != null)
        { //Indica si existe dentro del gameobject
            if (Input.GetKeyDown(KeyCode.Escape))
            {
                // A time scale of 0 freezes physics, coroutine timers and Time.deltaTime movement
                // until Resume sets it back to 1.
                Time.timeScale = 0;
                pauseMenu.SetActive(true);
                Cursor.lockState = CursorLockMode.None;
                Cursor.visible = true;
            }
        }
    }

    public void Resume()
    {
        Time.timeScale = 1f;
        pauseMenu.SetActive(false);
        Cursor.lockState = CursorLockMode.Locked;
        Cursor.visible = false;
    }

    public void QuitToMainMenu()
    {
        Time.timeScale = 1f;
        // Assumes the main menu sits just before the game scene in the build order.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex - 1); //No es SceneManager.Quit porque el quit siempre te saca del juego
    }

    //MAIN MENU
    public void PlayButton()
    {
        // Assumes the game scene sits right after the main menu in the build order.
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex + 1);
    }

    public void QuitGame()
    {
        Application.Quit(); //Permite salir del juego
    }
}
