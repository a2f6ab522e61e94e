/*
 * Moves a projectile each frame by speed times Dir while shrinking it by 0.01 per axis, until it
 * is within 0.1 of Destiny on every axis. On arrival it spawns the explosion prefab at a small
 * offset and switches to a closing phase. In that phase it keeps shrinking while the x scale is
 * not negative, then destroys itself after 0.4 seconds of frame time. The spawner sets Dir and
 * Destiny just after instantiation.
 */
using UnityEngine;

public class ProjectileMover : MonoBehaviour {
    public Vector3 Dir;
    /// <summary>
    /// Starts true and flips to false once, on arrival, so the explosion is spawned only once.
    /// </summary>
    private bool moving = true; 
    public float speed;
    public Vector3 Destiny;
    float deathTimer = 0.0f;
    
    public GameObject explosion;

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

        if(moving){
            transform.localScale = new Vector3(transform.localScale.x - 0.01f, transform.localScale.y - 0.01f, transform.localScale.z - 0.01f);

            // The step is not scaled by Time.deltaTime; with speed 0.02 and a Dir of length 5,
            // each frame moves 0.1.
            transform.position = new Vector3(transform.position.x + speed * Dir.x, transform.position.y +  speed * Dir.y, transform.position.z + speed * Dir.z);

            // Arrival is a per-axis box test of half-width 0.1 around Destiny, not a distance
            // check.
            if (Mathf.Abs(transform.position.x - Destiny.x) < 0.1f)
            {
                if (Mathf.Abs(transform.position.y - Destiny.y) < 0.1f)
                {
                    if (Mathf.Abs(transform.position.z - Destiny.z) < 0.1f)
                    {
                        Vector3 boomSpawn = new Vector3(transform.position.x + 0.4f, transform.position.y + 0.4f, transform.position.z -0.1f);

                        GameObject tmpExplosion = Instantiate(explosion, boomSpawn, Quaternion.Euler(0f, 0f, 0f)) as GameObject;

                        moving = false;

                    }
             }
            }
        }

        if(!moving)
        {
            if(transform.localScale.x >= 0)
            {
            transform.localScale = new Vector3(transform.localScale.x - 0.01f, transform.localScale.y - 0.01f, transform.localScale.z - 0.01f);
            }

            // Counts only after arrival, so the 0.4 seconds run from the explosion.
            deathTimer += Time.deltaTime;

            if(deathTimer >= 0.4f)
            {
                Destroy(gameObject);
            }

        }
		
	}
}
