/*
 * Switches among four menu panels, showing one at a time, and plays looping background music
 * through GlobalState.audioSource. Escape on the main menu opens the quit screen and returns to
 * the main menu from any other panel; LoadGame loads scene 2 and Quit exits.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class MenuController : MonoBehaviour {
    public GameObject mainMenu;
    public GameObject howToPlay;
    public GameObject credits;
    public GameObject quitScreen;
    /// <summary>
    /// True only while the main panel is shown; Update reads it to decide where Escape leads.
    /// </summary>
    bool isMainMenu;

    public AudioClip bgm;

    // Use this for initialization
    void Start() {
        // Needs a GlobalState to have awoken first, since audioSource is created in its Awake.
        GlobalState.audioSource.clip = bgm;
        GlobalState.audioSource.loop = true;
        GlobalState.audioSource.Play();
        ToMainMenu();
    }

    // Update is called once per frame
    void Update() {
        
         if (Input.GetKeyUp(KeyCode.Escape)) {
             if (isMainMenu)
                ToQuitScreen();
            else
                ToMainMenu();
        }
    }

    public void ToMainMenu()
    {
        AllOff();
        isMainMenu = true;
        mainMenu.SetActive(true);
    }

    public void ToHowTo()
    {
        AllOff();
        isMainMenu = false;
        howToPlay.SetActive(true);
    }
    public void ToCredits()
    {
        AllOff();
        isMainMenu = false;
        credits.SetActive(true);
    }
    public void ToQuitScreen()
    {
        AllOff();
        isMainMenu = false;
        quitScreen.SetActive(true);
    }

    /// <summary>
    /// Hides all four panels so that each To method can enable exactly one.
    /// </summary>
    void AllOff()
    {
        mainMenu.SetActive(false);
        howToPlay.SetActive(false);
        credits.SetActive(false);
        quitScreen.SetActive(false);
    }

    public void LoadGame()
    {
        SceneManager.LoadScene(2);
    }
    public void Quit()
    {
        print("Quit Game");
        Application.Quit();
    }
}
