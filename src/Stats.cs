/*
 * Start and Update have empty bodies, so attaching this component changes no behavior.
 */
using UnityEngine;

public class Stats : MonoBehaviour
{

    void Start()
    {
    
    }

    void Update()
    {
        
    }
}
