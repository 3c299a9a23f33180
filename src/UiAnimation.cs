/*
 * Animates a UI element's position, scale and Image color as three independent coroutine channels.
 * Each channel snaps to a start value, waits, eases toward an end value and can wait for an
 * external call. It can then ease back, fire callEvent and restart itself. Animate starts every
 * enabled channel, and the moving, scaling and coloring flags keep a second non-hard run of a
 * channel from starting while one is busy. CallEndPosition, CallMoveBack, CallScaleBack and
 * CallColorBack set request flags that the matching coroutine polls every 0.1 seconds. Position
 * targets come from startPosition, midPosition and endPosition, which turn a Pivot into screen
 * pixels.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Events;

[RequireComponent(typeof(RectTransform))]
public class UiAnimation : MonoBehaviour {

    /// <summary>
    /// Awake applies this to the RectTransform pivot; Custom has no case there, so it leaves the
    /// pivot as authored.
    /// </summary>
    [Header("Parameters")]
    public Pivot startPivot = Pivot.MiddleMiddle;
    /// <summary>
    /// When set, Awake puts each enabled channel at its start value at once and clears that
    /// channel's busy and request flags.
    /// </summary>
    public bool snapToSettingsOnAwake;
    public bool animateOnStart;
    public bool animateOnEnabled;
    public bool animateOnLevelLoaded;
    /// <summary>
    /// Makes OnDisable rerun Awake, restoring the pivot and, with snapToSettingsOnAwake, the start
    /// values.
    /// </summary>
    public bool resetOnDisable;

    [Header("Position")]
    public bool move;
    /// <summary>
    /// Fraction of the remaining distance covered per frame by Vector3.Lerp: at 0.5 a gap of 200 px
    /// becomes 100, then 50, then 25; at 0 nothing moves and the loop waits forever.
    /// </summary>
    [Range(0f, 1f)]
    public float moveSpeed;
    /// <summary>
    /// Pixel distance at which the position snaps exactly to its target; the outbound mid leg needs
    /// strictly less, so with 0 it ends only if Lerp lands exactly on the target.
    /// </summary>
    public float moveSnapThreshold;
    /// <summary>
    /// Seconds waited after the snap to the start point and before the first leg begins.
    /// </summary>
    public float preMoveYield;

    /// <summary>
    /// Anchor read by startPosition; Custom uses customStartPosition instead.
    /// </summary>
    public Pivot _startPosition;
    /// <summary>
    /// Fractions of screen size, e.g. (0.25, 1) on a 1920x1080 screen gives (480, 1080).
    /// </summary>
    public Vector2 customStartPosition;
    public bool useMidPosition;
    public Pivot _midPosition;
    public Vector2 customMidPosition;
    public float postMidPositionYield;
    /// <summary>
    /// Checked only inside the useMidPosition branch: the move then holds at the mid point until
    /// CallEndPosition is called.
    /// </summary>
    public bool yieldForEndPosition;
    public Pivot _endPosition;
    public Vector2 customEndPosition;
    public float postEndPositionYield;

    public bool moveBackk;
    /// <summary>
    /// On the way back, stops at the mid point and waits postMidPositionYield again before going on
    /// to the start point.
    /// </summary>
    public bool backThruMidPosition;
    public bool yieldForMoveBack;
    public float postMoveBackYield;
    /// <summary>
    /// After a run ends, a new non-hard CallMove is started, so the element snaps back to the start
    /// point and repeats.
    /// </summary>
    public bool loopMove;
    public bool moveCallEventsOnEnd;

    /// <summary>
    /// Busy flag for the move channel; set when a run passes its check, cleared at run end and in
    /// OnDisable.
    /// </summary>
    private bool moving;
    /// <summary>
    /// Request flags; CallEndPosition and CallMoveBack set them only while moving, and CallMove
    /// clears each one after it passes the matching wait.
    /// </summary>
    private bool callEndPosition;
    private bool callMoveBack;

    [Header("Scale")]
    public bool scale;
    public float preScaleYield;
    /// <summary>
    /// Every scale run snaps to this first; the zero default makes the element start with no
    /// visible size.
    /// </summary>
    public Vector3 startScale = Vector3.zero;
    public Vector3 endScale = Vector3.one;
    [Range(0f, 1f)]
    public float scaleSpeed;
    /// <summary>
    /// Compared with Vector3.Distance between scales; from zero to one the starting gap is about
    /// 1.73.
    /// </summary>
    public float scaleSnapThreshold;
    public float postScaleYield;
    public bool scaleBack;
    public bool yieldForScaleBack;
    public float postScaleBackYield;
    public bool loopScale;
    public bool scaleCallEventsOnEnd;

    private bool scaling;
    private bool callScaleBack;

    [Header("Color")]
    public bool color;
    public float preColorYild;
    /// <summary>
    /// Color32 values, so channel comparisons and the snap distance work on 0-255 bytes.
    /// </summary>
    public Color32 startColor;
    public Color32 endColor;
    [Range(0f, 1f)]
    public float colorSpeed;
    /// <summary>
    /// Snap limit for the RGBA distance in byte units; colors that differ only by 3 in red are 3
    /// apart.
    /// </summary>
    public float colorSnapThreshold;
    public float postColorYield;
    public bool colorBack;
    public bool yieldForColorBack;
    public float postColorBackYield;
    public bool loopColor;
    public bool colorCallEventsOnEnd;

    private bool coloring;
    private bool callColorBack;


    [Header("Events")]
    public UnityEvent callEvent;

    /// <summary>
    /// Cached in Awake; the position methods write its pivot in the TopLeft case, so they need
    /// Awake to have run first.
    /// </summary>
    private RectTransform target;

    /// <summary>
    /// Maps _startPosition to screen pixels with the origin at bottom left; MiddleRight on
    /// 1920x1080 gives (1920, 540, 0). Screen size is read on every call, so a resize moves the
    /// target during a run.
    /// </summary>
    public Vector3 startPosition() {
        Vector3 pos = Vector3.zero;

        switch (_startPosition) {
            case Pivot.BottomLeft:
                pos = new Vector3(0, 0, 0);
                break;
            case Pivot.BottomMiddle:
                pos = new Vector3(Screen.width * 0.5f, 0, 0);
                break;
            case Pivot.BottomRight:
                pos = new Vector3(Screen.width, 0, 0);
                break;
            case Pivot.MiddleLeft:
                pos = new Vector3(0, Screen.height * 0.5f, 0);
                break;
            case Pivot.MiddleMiddle:
                pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
                break;
            case Pivot.MiddleRight:
                pos = new Vector3(Screen.width, Screen.height * 0.5f, 0);
                break;
            case Pivot.TopLeft:
                pos = new Vector3(0, Screen.height, 0);
                // This case also changes the pivot, and the move loops call these methods every
                // frame, so the pivot is rewritten each frame while TopLeft is in use.
                target.pivot = new Vector2(0f, 1f);
                break;
            case Pivot.TopMiddle:
                pos = new Vector3(Screen.width * 0.5f, Screen.height, 0);
                break;
            case Pivot.TopRight:
                pos = new Vector3(Screen.width, Screen.height, 0);
                break;
            // customStartPosition is a pair of fractions of the screen, not pixels.
            case Pivot.Custom:
                pos = new Vector3(Screen.width * customStartPosition.x, Screen.height * customStartPosition.y, 0);
                break;
        }

        return pos;
    }

    /// <summary>
    /// Same mapping as startPosition, applied to _midPosition and customMidPosition, including the
    /// TopLeft pivot change.
    /// </summary>
    public Vector3 midPosition() {
        Vector3 pos = Vector3.zero;

        switch (_midPosition) {
            case Pivot.BottomLeft:
                pos = new Vector3(0, 0, 0);
                break;
            case Pivot.BottomMiddle:
                pos = new Vector3(Screen.width * 0.5f, 0, 0);
                break;
            case Pivot.BottomRight:
                pos = new Vector3(Screen.width, 0, 0);
                break;
            case Pivot.MiddleLeft:
                pos = new Vector3(0, Screen.height * 0.5f, 0);
                break;
            case Pivot.MiddleMiddle:
                pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
                break;
            case Pivot.MiddleRight:
                pos = new Vector3(Screen.width, Screen.height * 0.5f, 0);
                break;
            case Pivot.TopLeft:
                pos = new Vector3(0, Screen.height, 0);
                target.pivot = new Vector2(0f, 1f);
                break;
            case Pivot.TopMiddle:
                pos = new Vector3(Screen.width * 0.5f, Screen.height, 0);
                break;
            case Pivot.TopRight:
                pos = new Vector3(Screen.width, Screen.height, 0);
                break;
            case Pivot.Custom:
                pos = new Vector3(Screen.width * customMidPosition.x, Screen.height * customMidPosition.y, 0);
                break;
        }

        return pos;
    }

    /// <summary>
    /// Same mapping again, for _endPosition and customEndPosition.
    /// </summary>
    public Vector3 endPosition() {
        Vector3 pos = Vector3.zero;

        switch (_endPosition) {
            case Pivot.BottomLeft:
                pos = new Vector3(0, 0, 0);
                break;
            case Pivot.BottomMiddle:
                pos = new Vector3(Screen.width * 0.5f, 0, 0);
                break;
            case Pivot.BottomRight:
                pos = new Vector3(Screen.width, 0, 0);
                break;
            case Pivot.MiddleLeft:
                pos = new Vector3(0, Screen.height * 0.5f, 0);
                break;
            case Pivot.MiddleMiddle:
                pos = new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0);
                break;
            case Pivot.MiddleRight:
                pos = new Vector3(Screen.width, Screen.height * 0.5f, 0);
                break;
            case Pivot.TopLeft:
                pos = new Vector3(0, Screen.height, 0);
                target.pivot = new Vector2(0f, 1f);
                break;
            case Pivot.TopMiddle:
                pos = new Vector3(Screen.width * 0.5f, Screen.height, 0);
                break;
            case Pivot.TopRight:
                pos = new Vector3(Screen.width, Screen.height, 0);
                break;
            case Pivot.Custom:
                pos = new Vector3(Screen.width * customEndPosition.x, Screen.height * customEndPosition.y, 0);
                break;
        }

        return pos;
    }

    // Use this for initialization
    void Awake() {
        // The cache must come first because both the pivot switch below and startPosition use
        // target.
        target = GetComponent<RectTransform>();

        switch (startPivot) {
            case Pivot.BottomLeft:
                target.pivot = new Vector2(0f, 0f);
                break;
            case Pivot.BottomMiddle:
                target.pivot = new Vector2(.5f, .0f);
                break;
            case Pivot.BottomRight:
                target.pivot = new Vector2(1f, .0f);
                break;
            case Pivot.MiddleLeft:
                target.pivot = new Vector2(0f, 0.5f);
                break;
            case Pivot.MiddleMiddle:
                target.pivot = new Vector2(0.5f, 0.5f);
                break;
            case Pivot.MiddleRight:
                target.pivot = new Vector2(1f, 0.5f);
                break;
            case Pivot.TopLeft:
                target.pivot = new Vector2(0f, 1f);
                break;
            case Pivot.TopMiddle:
                target.pivot = new Vector2(0.5f, 1f);
                break;
            case Pivot.TopRight:
                target.pivot = new Vector2(1f, 1f);
                break;
        }

        // Only enabled channels are reset here; a disabled channel keeps whatever values are
        // already on the object.
        if (snapToSettingsOnAwake) {
            // Scale
            if (scale) {
                target.localScale = startScale;
                scaling = false;
                callScaleBack = false;
            }
            // Position
            if (move) {
                target.position = startPosition();
                moving = false;
                callEndPosition = false;
                callMoveBack = false;
            }
            if (color) {
                // The color channel needs an Image on the same GameObject; this line and CallColor
                // both look it up.
                target.GetComponent<Image>().color = startColor;
                coloring = false;
                callColorBack = false;
            }
        }

    }

    // Use this for initialization
    void Start() {
        // Starts a non-hard run. On first activation OnEnable has already run, so with
        // animateOnEnabled also set two runs are queued, and only the first passes the busy check
        // after the frame wait.
        if (animateOnStart) {
            Animate(false);
        }
    }

    void OnEnable() {
        if (animateOnEnabled) {
            Animate(false);
        }
    }

    void OnDisable() {
        // The engine stops this object's coroutines here, so no channel stays busy.
        moving = false;
        scaling = false;
        coloring = false;
        // Rerunning Awake resets the pivot and, if configured, snaps the channels back to their
        // start values for the next enable.
        if (resetOnDisable) {
            Awake();
        }
    }

    void OnLevelWasLoaded(int level) {
        // The engine calls this after a scene load, and it starts a non-hard run like Start does.
        if (animateOnLevelLoaded) {
            Animate(false);
        }
    }
    // Update is called once per frame
    void Update() {

    }

    /// <summary>
    /// Starts one coroutine per enabled channel; they run side by side and each checks only its own
    /// busy flag. hardInvoke true skips that check, so an overlapping run then writes the same
    /// property every frame as well.
    /// </summary>
    public void Animate(bool hardInvoke) {
        // Position
        if (move) {
            StartCoroutine(CallMove(hardInvoke));
        }

        // Scale
        if (scale) {
            StartCoroutine(CallScale(hardInvoke));
        }

        if (color) {
            StartCoroutine(CallColor(hardInvoke));
        }
    }

    public IEnumerator CallMove(bool hardInvoke) {
        // The frame wait comes before the busy check, so runs started in the same frame are
        // checked in start order and the first one claims the flag.
        yield return new WaitForEndOfFrame();
        if (!moving || hardInvoke) {
            moving = true;
            // Snap To Position
            if (target.position != startPosition()) {
                target.position = startPosition();
            }
            // Pre Move Yield
            yield return new WaitForSeconds(preMoveYield);

            // Reached flag reused for each leg; it is reset between legs.
            bool targetPos = false;

            // Use Mid Position
            if (useMidPosition) {
                // Move To Position
                while (!targetPos) {
                    yield return new WaitForEndOfFrame();
                    // Eases toward the mid point, then snaps once the gap is below the threshold.
                    // Unity's Vector3 equality is approximate, but the snap makes the final match
                    // exact.
                    if (target.position != midPosition()) {
                        target.position = Vector3.Lerp(target.position, midPosition(), moveSpeed);
                    }
                    if (Vector3.Distance(target.position, midPosition()) < moveSnapThreshold) {
                        target.position = midPosition();
                    }
                    if (target.position == midPosition()) {
                        targetPos = true;
                    }
                }
                yield return new WaitForSeconds(postMidPositionYield);
                // Only here does yieldForEndPosition apply; without a mid point the move goes
                // straight to the end point.
                if (yieldForEndPosition) {
                    // Blocks until CallEndPosition sets the flag; the request is then consumed so
                    // each run waits for its own call.
                    while (!callEndPosition) {
                        yield return new WaitForSeconds(0.1f);
                    }
                    callEndPosition = false;
                }
                targetPos = false;
            }
            // Move To End Position
            while (!targetPos) {
                yield return new WaitForEndOfFrame();

                if (target.position != endPosition()) {
                    // Unlike the mid leg, Lerp runs only while the gap exceeds the threshold, and
                    // the snap uses <=, so a gap exactly equal to the threshold counts as arrived.
                    if (Vector3.Distance(target.position, endPosition()) > moveSnapThreshold) {
                        target.position = Vector3.Lerp(target.position, endPosition(), moveSpeed);
                    }
                }
                // Snap To End Position
                if (Vector3.Distance(target.position, endPosition()) <= moveSnapThreshold) {
                    target.position = endPosition();
                }
                // If End Position Is Reached
                if (target.position == endPosition()) {
                    targetPos = true;
                }
            }
            // Console output on every run; the return leg below also logs on every frame it moves.
            print("End Position|| Move Back: " + moveBackk);
            yield return new WaitForSeconds(postEndPositionYield);
            // Move Back
            if (moveBackk) {

                bool finishedMovingBack = false;
                if (yieldForMoveBack) {
                    // Blocks until CallMoveBack is called; like callEndPosition, the request is
                    // consumed.
                    while (!callMoveBack) {
                        yield return new WaitForSeconds(0.1f);
                    }
                    callMoveBack = false;
                }
                // The return through the mid point reuses postMidPositionYield after reaching it.
                if (backThruMidPosition) {
                    while (!finishedMovingBack) {
                        yield return new WaitForEndOfFrame();
                        if (target.position != midPosition()) {
                            if (Vector3.Distance(target.position, midPosition()) > moveSnapThreshold) {
                                target.position = Vector3.Lerp(target.position, midPosition(), moveSpeed);
                            }
                        }
                        if (Vector3.Distance(target.position, midPosition()) <= moveSnapThreshold) {
                            target.position = midPosition();
                        }
                        // If Mid Position Is Reached
                        if (target.position == midPosition()) {
                            finishedMovingBack = true;
                        }
                    }
                    yield return new WaitForSeconds(postMidPositionYield);
                    // Reset so the final leg to the start point runs after the mid stop.
                    finishedMovingBack = false;
                }
                while (!finishedMovingBack) {
                    yield return new WaitForEndOfFrame();
                    if (target.position != startPosition()) {
                        if (Vector3.Distance(target.position, startPosition()) > moveSnapThreshold) {
                            target.position = Vector3.Lerp(target.position, startPosition(), moveSpeed);
                            print("Moving to start position");
                        }
                    }
                    if (Vector3.Distance(target.position, startPosition()) <= moveSnapThreshold) {
                        target.position = startPosition();
                        print("Snapping to start position: " + startPosition());
                    }
                    // If Start Position Is Reached
                    if (target.position == startPosition()) {
                        finishedMovingBack = true;
                        print("Is sstart position");
                    }
                }
                yield return new WaitForSeconds(postMoveBackYield);
            }
            // Cleared before events and looping, so a restarted run or an Animate call from a
            // listener passes the busy check.
            moving = false;
            // Post Move
            if (moveCallEventsOnEnd) {
                EventInvoke();
            }
            // Loop
            if (loopMove) {
                // Looping starts a fresh coroutine instead of repeating in place; being non-hard,
                // it yields to any run that claimed the flag first.
                StartCoroutine(CallMove(false));
            }
        }
    }
    /// <summary>
    /// Does nothing when no move run is active. A request made before the run reaches its wait is
    /// kept and lets it pass at once. With yieldForEndPosition off, a request is never consumed and
    /// carries into later runs.
    /// </summary>
    public void CallEndPosition() {
        if (moving) {
            callEndPosition = true;
        }
    }
    /// <summary>
    /// Same rules as CallEndPosition, for the wait before the move back.
    /// </summary>
    public void CallMoveBack() {
        if (moving) {
            callMoveBack = true;
        }
    }

    /// <summary>
    /// Same shape as CallMove without a mid point: snap to startScale, wait, grow to endScale,
    /// optionally wait and shrink back, then clear the flag, fire events and loop.
    /// </summary>
    IEnumerator CallScale(bool hardInvoke) {
        yield return new WaitForEndOfFrame();
        if (!scaling || hardInvoke) {
            scaling = true;
            // Snap To Start
            if (target.localScale != startScale) {
                target.localScale = startScale;
            }
            // Pre Scale
            yield return new WaitForSeconds(preScaleYield);
            // Scale Up
            bool targetScale = false;
            while (!targetScale) {
                yield return new WaitForEndOfFrame();

                if (target.localScale != endScale) {
                    // At scaleSpeed 0.25 from zero toward one, each axis goes 0.25, 0.4375, 0.578
                    // and so on until within scaleSnapThreshold.
                    target.localScale = Vector3.Lerp(target.localScale, endScale, scaleSpeed);
                }
                // Snap To End
                if (Vector3.Distance(target.localScale, endScale) < scaleSnapThreshold) {
                    target.localScale = endScale;
                }
                // If Target End Is Reached
                if (target.localScale == endScale) {
                    targetScale = true;
                }
            }
            yield return new WaitForSeconds(postScaleYield);

            // Wait To Scale Back
            if (yieldForScaleBack) {
                // This wait runs whether or not scaleBack is on; the request is cleared only
                // inside the scaleBack branch below.
                while (!callScaleBack) {
                    yield return new WaitForSeconds(0.1f);
                }
            }

            // Scale Back
            if (scaleBack) {
                callScaleBack = false;
                targetScale = false;
                while (!targetScale) {
                    yield return new WaitForEndOfFrame();
                    if (target.localScale != startScale) {
                        target.localScale = Vector3.Lerp(target.localScale, startScale, scaleSpeed);
                    }
                    // Snap To Start
                    if (Vector3.Distance(target.localScale, startScale) < scaleSnapThreshold) {
                        target.localScale = startScale;
                    }
                    // If Target Start Is Reached
                    if (target.localScale == startScale) {
                        targetScale = true;
                    }
                }
            }
            // Waited even when scaleBack is off, after postScaleYield.
            yield return new WaitForSeconds(postScaleBackYield);
            scaling = false;
            // Post Scale
            if (scaleCallEventsOnEnd) {
                EventInvoke();
            }
            // Loop
            if (loopScale) {
                StartCoroutine(CallScale(false));
            }
        }
    }
    /// <summary>
    /// Ignored unless a scale run is active; the flag stays set until the scale-back branch clears
    /// it.
    /// </summary>
    public void CallScaleBack() {
        if (scaling) {
            callScaleBack = true;
        }
    }

    /// <summary>
    /// Same shape as CallScale, applied to the Image color found on the target.
    /// </summary>
    public IEnumerator CallColor(bool hardInvoke) {
        yield return new WaitForEndOfFrame();
        if (!coloring || hardInvoke) {
            coloring = true;

            // Snap To Start
            Image targetImage = target.GetComponent<Image>();
            // Image.color is a Color, and the Color32 start value is converted to it for this
            // comparison.
            if (targetImage.color != startColor) {
                targetImage.color = startColor;
            }
            // Pre Color
            yield return new WaitForSeconds(preColorYild);
            {
                // Color To End
                bool targetColor = false;
                while (!targetColor) {
                    yield return new WaitForEndOfFrame();

                    if (targetImage.color != endColor) {
                        // Color32.Lerp works in whole bytes: from red 0 toward 255 at colorSpeed
                        // 0.1 the channel goes 25, 48, 68, and the loop ends only when the RGBA
                        // distance drops below colorSnapThreshold and snaps to endColor.
                        targetImage.color = Color32.Lerp(targetImage.color, endColor, colorSpeed);
                    }
                    // Snap To End
                    Color32 current = targetImage.color;
                    if (Vector4.Distance(new Vector4(current.r, current.g, current.b, current.a), new Vector4(endColor.r, endColor.g, endColor.b, endColor.a)) < colorSnapThreshold) {
                        targetImage.color = endColor;
                    }
                    // If Target End Is Reached
                    if (targetImage.color == endColor) {
                        targetColor = true;
                    }
                }
                yield return new WaitForSeconds(postColorYield);

                // Wait To Color Back
                if (yieldForColorBack) {
                    // Waits even when colorBack is off; callColorBack is cleared only inside the
                    // colorBack branch.
                    while (!callColorBack) {
                        yield return new WaitForSeconds(0.1f);
                    }
                }

                // Color Back
                if (colorBack) {
                    callColorBack = false;
                    targetColor = false;
                    while (!targetColor) {
                        yield return new WaitForEndOfFrame();
                        if (targetImage.color != startColor) {
                            targetImage.color = Color32.Lerp(targetImage.color, startColor, colorSpeed);
                        }
                        // Snap To Start
                        Color32 current = targetImage.color;
                        if (Vector4.Distance(new Vector4(current.r, current.g, current.b, current.a), new Vector4(startColor.r, startColor.g, startColor.b, startColor.a)) < colorSnapThreshold) {
                            targetImage.color = startColor;
                        }
                        // If Target Start Is Reached
                        if (targetImage.color == startColor) {
                            targetColor = true;
                        }
                    }
                }
            }
            // Waited on every run, whether or not colorBack ran.
            yield return new WaitForSeconds(postColorBackYield);
            coloring = false;
            // Post Color
            if (colorCallEventsOnEnd) {
                EventInvoke();
            }
            // Loop
            if (loopColor) {
                StartCoroutine(CallColor(false));
            }
        }
    }
    /// <summary>
    /// Ignored unless a color run is active.
    /// </summary>
    public void CallColorBack() {
        if (coloring) {
            callColorBack = true;
        }
    }

    /// <summary>
    /// All three channels share this, so with several CallEventsOnEnd flags set, callEvent fires
    /// once for each channel that finishes.
    /// </summary>
    public void EventInvoke() {
        callEvent.Invoke();
    }
}
