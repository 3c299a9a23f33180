using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Each test starts the engine afresh, with the start's scenes registered.</summary>
public abstract class EngineTest {
    protected EngineTest() {
        Host.Reset();
        Scenes.Register();
        Random.InitState(1);
    }

    /// <summary>Loads the scene and runs the frame that builds it.</summary>
    protected static void Load(int buildIndex) {
        SceneManager.LoadScene(buildIndex);
        Host.Step();
    }
}
