/*
 * Tests UiAnimation, which moves a panel between screen pivots, scales it and fades its Image
 * colour, and also the platform fonts of scene 1. Panel builds the panel on a 100 by 100 screen
 * with speed 0.5 and snap thresholds, lets the test set its fields, then wakes it. Each callEvent
 * adds to events. RunUntil lets tests wait on a state rather than on exact frame counts.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Scenes;

public class UiTests : EngineTest {
    /// <summary>
    /// Pivots map screen fractions to pixels on the 100 by 100 screen: bottom left is (0, 0), top
    /// right is (100, 100), and a custom (0.1, 0.2) gives (10, 20).
    /// </summary>
    static readonly Vector3 bottomLeft = Vector3.zero, topRight = new Vector3(100, 100, 0);
    int events;

    /// <summary>A panel on a 100 x 100 screen, moving from the bottom left corner, set up before it wakes.</summary>
    UiAnimation Panel(Action<UiAnimation> set) {
        Host.SetScreen(100, 100);
        GameObject panel = Scenes.Root("Panel");
        panel.AddComponent<Image>();
        UiAnimation animation = panel.AddComponent<UiAnimation>();
        animation.moveSpeed = animation.scaleSpeed = animation.colorSpeed = 0.5f;
        animation.moveSnapThreshold = 1f;
        animation.scaleSnapThreshold = 0.01f;
        animation.colorSnapThreshold = 4f;
        animation.callEvent.AddListener(() => events++);
        set(animation);
        Scenes.Wake(panel);
        return animation;
    }

    /// <summary>Runs frames until the condition holds, at most five seconds of them.</summary>
    static bool RunUntil(Func<bool> done) {
        // Stops after 300 frames and returns the last check, so a state that is never reached
        // fails the assertion instead of hanging.
        for (int i = 0; i < 300 && !done(); i++) {
            Host.Step();
        }
        return done();
    }

    [Fact]
    public void FontsFollowThePlatform() {
        // Every Text in scene 1 gets the platform's font, and the Windows player leaves it null.
        foreach ((RuntimePlatform platform, string font) in new[] { (RuntimePlatform.Android, "Roboto"), (RuntimePlatform.IPhonePlayer, "San Francisco"), (RuntimePlatform.WindowsPlayer, null) }) {
            Host.SetPlatform(platform);
            Load(1);
            Host.Step();
            Assert.NotEmpty(Find<Text>());
            Assert.All(Find<Text>(), text => Assert.Equal(font, text.font?.name));
        }
    }

    [Fact]
    public void AnimateMovesScalesAndColoursToTheEndFiringOncePerChannel() {
        UiAnimation animation = Panel(a => {
            a.startPivot = Pivot.TopRight;
            a.snapToSettingsOnAwake = a.move = a.scale = a.color = true;
            a._endPosition = Pivot.TopRight;
            a.startColor = new Color32(0, 0, 0, 255);
            a.endColor = new Color32(255, 255, 255, 255);
            a.moveCallEventsOnEnd = a.scaleCallEventsOnEnd = a.colorCallEventsOnEnd = true;
        });
        // snapToSettingsOnAwake puts the panel at its start settings on waking: a top right pivot,
        // yet placed at the bottom left, with zero scale and a black colour.
        RectTransform rect = (RectTransform)animation.transform;
        Image image = animation.GetComponent<Image>();
        Assert.Equal(new Vector2(1, 1), rect.pivot);
        Assert.Equal((bottomLeft, Vector3.zero, new Color(0, 0, 0, 1)), (rect.position, rect.localScale, image.color));

        animation.Animate(false);
        // One event comes per channel. The count is still 3 thirty frames later, so each channel's
        // end fires once.
        Assert.True(RunUntil(() => events == 3));
        Assert.Equal((topRight, Vector3.one, Color.white), (rect.position, rect.localScale, image.color));
        Host.Step(30);
        Assert.Equal(3, events);
    }

    [Fact]
    public void MoveWaitsAtTheMidPositionAndGoesBackThroughIt() {
        UiAnimation animation = Panel(a => {
            a.move = a.useMidPosition = a.yieldForEndPosition = a.moveBackk = a.backThruMidPosition = a.yieldForMoveBack = true;
            a._startPosition = Pivot.Custom;
            a.customStartPosition = new Vector2(0.1f, 0.2f);
            a._midPosition = Pivot.MiddleMiddle;
            a._endPosition = Pivot.TopLeft;
            a.moveCallEventsOnEnd = true;
        });
        Transform panel = animation.transform;
        // Custom start (10, 20), middle (50, 50), top left end (0, 100). The move waits at the
        // middle until CallEndPosition and at the end until CallMoveBack, then returns through the
        // middle. Its one event comes at the very end.
        Vector3 start = new Vector3(10, 20, 0), mid = new Vector3(50, 50, 0), end = new Vector3(0, 100, 0);
        animation.Animate(false);
        // Without snapping on awake, the first frame after Animate puts the panel at its start.
        Host.Step();
        Assert.Equal(start, panel.position);
        Assert.True(RunUntil(() => panel.position == mid));
        Host.Step(30);
        Assert.Equal(mid, panel.position);
        animation.CallEndPosition();
        Assert.True(RunUntil(() => panel.position == end));
        Assert.Equal(new Vector2(0, 1), ((RectTransform)panel).pivot);
        Host.Step(30);
        Assert.Equal(end, panel.position);
        animation.CallMoveBack();
        Assert.True(RunUntil(() => panel.position == mid));
        Assert.True(RunUntil(() => panel.position == start));
        Assert.True(RunUntil(() => events == 1));
    }

    [Fact]
    public void ALoopingMoveRunsAgain() {
        UiAnimation animation = Panel(a => {
            a.move = a.loopMove = true;
            a._endPosition = Pivot.TopRight;
        });
        animation.Animate(false);
        // The looping move returns to the start and runs again.
        Assert.True(RunUntil(() => animation.transform.position == topRight));
        Assert.True(RunUntil(() => animation.transform.position == bottomLeft));
        Assert.True(RunUntil(() => animation.transform.position == topRight));
    }

    [Fact]
    public void ScaleWaitsToScaleBackAndLoops() {
        Vector3 big = new Vector3(2, 2, 2);
        UiAnimation animation = Panel(a => {
            a.scale = a.scaleBack = a.yieldForScaleBack = a.loopScale = a.scaleCallEventsOnEnd = true;
            a.endScale = big;
        });
        Transform panel = animation.transform;
        // Scale grows from zero to 2 and waits for CallScaleBack. Scaling back to zero fires the
        // event, then the loop grows it again and it waits at 2, with the count staying at 1.
        animation.Animate(false);
        Assert.True(RunUntil(() => panel.localScale == big));
        Host.Step(30);
        Assert.Equal(big, panel.localScale);
        animation.CallScaleBack();
        Assert.True(RunUntil(() => events == 1));
        Assert.Equal(Vector3.zero, panel.localScale);
        Assert.True(RunUntil(() => panel.localScale == big));
        Host.Step(30);
        Assert.Equal((big, 1), (panel.localScale, events));
    }

    [Fact]
    public void ColourFadesDownWithoutSnappingAndWaitsToFadeBack() {
        Color32 white = new Color32(255, 255, 255, 255), clear = new Color32(0, 0, 0, 0);
        UiAnimation animation = Panel(a => {
            a.color = a.colorBack = a.yieldForColorBack = a.colorCallEventsOnEnd = true;
            a.startColor = white;
            a.endColor = clear;
        });
        Image image = animation.GetComponent<Image>();
        animation.Animate(false);
        // Three frames in, the colour lies between the two, so the fade has not snapped to its
        // end.
        Host.Step(3);
        Assert.True(image.color != white && image.color != clear);
        Assert.True(RunUntil(() => image.color == clear));
        Host.Step(30);
        Assert.True(image.color == clear);
        animation.CallColorBack();
        Assert.True(RunUntil(() => events == 1));
        Assert.True(image.color == white);
    }

    [Fact]
    public void ASecondAnimateIsIgnoredUnlessForced() {
        UiAnimation animation = Panel(a => {
            a.scale = a.move = a.moveCallEventsOnEnd = true;
            a.scaleSpeed = a.moveSpeed = 0.1f;
            a.endScale = new Vector3(10, 10, 10);
            a._endPosition = Pivot.TopRight;
        });
        Transform panel = animation.transform;
        animation.Animate(false);
        Host.Step(5);
        float before = panel.localScale.x;
        // Slow speeds keep both channels running, and this call is ignored: the scale keeps
        // growing from where it was and no event fires. The forced call restarts from zero scale
        // on the next frame.
        animation.Animate(false);
        Host.Step();
        Assert.True(panel.localScale.x > before);
        Assert.Equal(0, events);
        animation.Animate(true);
        Host.Step();
        Assert.Equal(Vector3.zero, panel.localScale);
    }

    [Fact]
    public void StartEnableAndLevelLoadStartItAndDisablingResetsIt() {
        // animateOnStart and animateOnEnabled start these panels without any Animate call.
        UiAnimation onStart = Panel(a => {
            a.move = a.animateOnStart = true;
            a._endPosition = Pivot.TopRight;
        });
        UiAnimation onEnable = Panel(a => {
            a.move = a.animateOnEnabled = a.resetOnDisable = a.snapToSettingsOnAwake = true;
            a._endPosition = Pivot.TopRight;
        });
        Assert.True(RunUntil(() => onStart.transform.position == topRight && onEnable.transform.position == topRight));
        // With resetOnDisable, deactivating the panel returns it to the bottom left at once.
        onEnable.gameObject.SetActive(false);
        Assert.Equal(bottomLeft, onEnable.transform.position);

        // Stopped halfway by a deactivation that resets nothing, it still runs when enabled again.
        UiAnimation stopped = Panel(a => {
            a.move = a.animateOnEnabled = true;
            a._endPosition = Pivot.TopRight;
        });
        Host.Step(3);
        stopped.gameObject.SetActive(false);
        stopped.gameObject.SetActive(true);
        Assert.True(RunUntil(() => stopped.transform.position == topRight));

        // Scene 3 is built by Panel, and animateOnLevelLoaded starts it after the load. Single
        // shows that the earlier panels are gone.
        Host.AddScene(3, () => Panel(a => {
            a.move = a.animateOnLevelLoaded = true;
            a._endPosition = Pivot.TopRight;
        }));
        Load(3);
        UiAnimation loaded = Find<UiAnimation>().Single();
        Assert.True(RunUntil(() => loaded.transform.position == topRight));
    }
}
