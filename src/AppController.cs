/*
 * Declares an empty behaviour inside the ObEN namespace, with no fields or messages.
 */
using UnityEngine;

namespace ObEN {
    public class AppController : MonoBehaviour {
    }
}
