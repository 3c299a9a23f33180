using UnityEngine;

/// <summary>
/// Script: MineBehavior
/// Date Created: 10/25/2018
/// 
/// Brief: Controls the behavior of the mine entity.
/// </summary>

public class MineBehavior : MonoBehaviour {

    public int damage;

    public GameObject explosion;

	// Use this for initialization
	void Start ()
    {
		
	}
	
	// Update is called once per frame
	void Update ()
    {
		
	}

    /// <summary>
    /// Only objects tagged "Player" set off the mine; damage is applied before the explosion is
    /// spawned and the mine removed, so each mine hits at most once.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (col.tag == "Player")
        {
            Player.playerStats.TakeDamage(damage);
            Instantiate(explosion, transform.position, Quaternion.identity);
            Destroy(gameObject);
        }
    }
}
