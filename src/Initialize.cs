using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Script: Initialize
/// Date Created: 8/2/2018
/// 
/// Brief: Advances to the next scene on start.
/// </summary>

public class Initialize : MonoBehaviour {
	
	void Start () {
        Init();
	}
	
	void Update () {
		
	}

    /// <summary>
    /// Loads build index 1 right away, so this scene must sit before the menu scene in the build
    /// order.
    /// </summary>
    void Init() {
        SceneManager.LoadScene(1);
    }
}
