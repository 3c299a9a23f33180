using UnityEngine;
using System;

/// <summary>
/// Gives the object a random local scale once, in Start. Each axis is drawn from its own float
/// range; with lockScale set, X's value is used for all three axes, so X 1.1 gives (1.1, 1.1, 1.1)
/// whatever the Y and Z ranges say.
/// </summary>
public class RandomScale : MonoBehaviour
{
    public Vector2 scaleXRange;
    public Vector2 scaleYRange;
    public Vector2 scaleZRange;

    public bool lockScale;

    void Start()
    {
        float randomScaleX = UnityEngine.Random.Range(scaleXRange.x, scaleXRange.y);
        float randomScaleY = UnityEngine.Random.Range(scaleYRange.x, scaleYRange.y);
        float randomScaleZ = UnityEngine.Random.Range(scaleZRange.x, scaleZRange.y);

        if (lockScale)
        {
            randomScaleY = randomScaleX;
            randomScaleZ = randomScaleX;
        }

        transform.localScale = new Vector3(randomScaleX, randomScaleY, randomScaleZ);
    }
}
