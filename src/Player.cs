/*
 * Copies the inspector-assigned controller and stats to static fields in Awake, so other scripts
 * can reach them through the class.
 */
using UnityEngine;

public class Player : MonoBehaviour
{
    public static PlayerController playerController;
    public PlayerController _playerController;

    public static PlayerStats playerStats;
    public PlayerStats _playerStats;

    void Awake()
    {
        playerController = _playerController;
        playerStats = _playerStats;
    }

    void Update()
    {

    }
}
