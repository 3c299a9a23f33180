/*
 * At Start, sets the font of every Text returned by FindObjectsOfType to androidFont on Android or
 * iosFont on iOS; other platforms keep their fonts.
 */
using UnityEngine;
using UnityEngine.UI;

public class FontController : MonoBehaviour {
    public Font androidFont;
    public Font iosFont;

    // Use this for initialization
    void Start() {
        Text[] allObjects = FindObjectsOfType(typeof(Text)) as Text[];

        foreach (Text text in allObjects) {
            if (Application.platform == RuntimePlatform.Android) {
                text.font = androidFont;
            }
            else if (Application.platform == RuntimePlatform.IPhonePlayer) {
                text.font = iosFont;
            }
        }
    }
}
