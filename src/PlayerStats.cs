/*
 * Holds health and subtracts each damage passed to TakeDamage, with no lower bound.
 */
using UnityEngine;

public class PlayerStats : MonoBehaviour {
    public int health;

    public void TakeDamage(int damage) {
        health -= damage;
    }
}
