/*
 * Tests the boot and menu scenes. Scene 0 moves on to scene 1 a frame later. MenuController plays
 * looping music, shows one panel at a time, quits and loads the game. Host.Send delivers a
 * button's message by name.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Scenes;

public class MenuTests : EngineTest {
    [Fact]
    public void BootLoadsTheMenu() {
        Load(0);
        Assert.Empty(Find<MenuController>());
        // LoadScene takes effect on the next frame, so the menu appears only after this step.
        Host.Step();
        Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
        Assert.Single(Find<MenuController>());
    }

    [Fact]
    public void MenuPlaysMusicEscapesPlaysAndQuits() {
        Load(1);
        Host.Step();
        MenuController menu = Find<MenuController>().Single();
        Assert.Same(menu.bgm, GlobalState.audioSource.clip);
        Assert.True(GlobalState.audioSource.loop && GlobalState.audioSource.isPlaying);
        Assert.Equal(new[] { menu.mainMenu }, Shown(menu));

        Host.KeyUp(KeyCode.Escape);
        Host.Step();
        Assert.Equal(new[] { menu.quitScreen }, Shown(menu));
        // The quit screen's button calls Quit, which a button can bind only while it is public.
        menu.Quit();
        Assert.True(Host.QuitRequested);

        // Cleared so that NotNull shows the game scene set a new instance.
        GlobalState.instance = null;
        Host.Send(menu.gameObject, "LoadGame");
        Host.Step();
        Assert.Equal(2, SceneManager.GetActiveScene().buildIndex);
        Assert.NotNull(GlobalState.instance);
    }

    [Fact]
    public void EachPanelShowsAloneAndEscapeReturnsToTheMainMenu() {
        Load(1);
        Host.Step();
        MenuController menu = Find<MenuController>().Single();
        foreach ((string button, GameObject panel) in new[] { ("ToHowTo", menu.howToPlay), ("ToCredits", menu.credits), ("ToQuitScreen", menu.quitScreen) }) {
            Host.Send(menu.gameObject, button);
            Assert.Equal(new[] { panel }, Shown(menu));
            // KeyUp followed by Step makes GetKeyUp true for that one frame.
            Host.KeyUp(KeyCode.Escape);
            Host.Step();
            Assert.Equal(new[] { menu.mainMenu }, Shown(menu));
        }
    }
}
