/*
 * Every 0.55 seconds it instantiates the projectile prefab just below its own position and hands
 * the new ProjectileMover a direction and a destination. Dir is the full vector from emitter to
 * target, and Destiny is the target's position at the moment of firing. A target that moves
 * afterwards is not followed. Two helpers compute angles in degrees between emitter and target.
 * targetObject must be assigned, since every shot reads it.
 */
using UnityEngine;

public class ProjectileSpawn : MonoBehaviour {

    public GameObject projectile;
    private float deltaTime = 0.0f;

    private Transform emittingObject;
    public Transform targetObject;

    // Use this for initialization
    void Start () {
        emittingObject = transform;
    }
	
	// Update is called once per frame
	void Update () {

        deltaTime += Time.deltaTime;
        if(deltaTime >= 0.55f)
        {
            // Resetting to 0.05 instead of 0 fires the first shot at 0.55 s and every later one
            // 0.5 s after the previous.
            deltaTime = 0.05f;

            float maybeY;
            float maybeZ;

            maybeY = countYPlease();
            maybeZ = (float)countZPlease();

            Vector3 tmp2 = emittingObject.position;
            Vector3 tmp3 = targetObject.position;
            // Emitter minus target is negated at the Dir line. Emitter (0,0,0) and target (2,1,0)
            // give Dir (2,1,0).
            float maffsX = tmp2.x - tmp3.x;
            float maffsY = tmp2.y - tmp3.y;

            float maffsZ = tmp2.z - tmp3.z;

            Vector3 boomSpawn = new Vector3(transform.position.x, transform.position.y - 0.05f, transform.position.z + 0.05f);
            GameObject tmpProjectile = Instantiate(projectile, boomSpawn, Quaternion.Euler(0f, 0f, 0f)) as GameObject;
            tmpProjectile.GetComponent<ProjectileMover>().Dir = new Vector3(-maffsX, -maffsY, -maffsZ);
            tmpProjectile.GetComponent<ProjectileMover>().Destiny = new Vector3(tmp3.x, tmp3.y, tmp3.z);
        }
        
	}

    private float countZPlease()
    {
        Vector3 point1 = emittingObject.position;
        Vector3 point2 = targetObject.position;
        float diffX, diffY, diffZ;
        diffX = point1.x - point2.x;
        diffY = point1.z - point2.z;
        diffZ = point1.y - point2.y;
        // diffY holds the z difference and diffZ holds the y difference. disXY is the distance in
        // the x-z plane.
        float disXY = (float)Mathf.Sqrt(diffX * diffX + diffY * diffY);
        float distance = (float)Mathf.Sqrt(diffZ * diffZ + disXY * disXY);

        // 360/(2π) converts radians to degrees. Emitter (0,0,0) and target (3,-4,0) give
        // acos(3/5), which is 53.13.
        float angle = (360 / (2 * Mathf.PI) * Mathf.Acos(disXY / distance));

        // The sign is negative when the emitter is below the target.
        if (diffZ < 0)
        {
            angle = -angle;
        }

        return angle;

    }

    private float countYPlease()
    {
        Vector3 point1 = emittingObject.position;
        Vector3 point2 = targetObject.position;
        float diffX, diffY;
        diffX = point1.x - point2.x;
        diffY = point1.z - point2.z;

        float distance = (float)Mathf.Sqrt(diffX * diffX + diffY * diffY);

        // Angle in the x-z plane from the x axis. Emitter (0,0,1) and target (1,0,0) give
        // acos(-1/√2), which is 135, negated to -135.
        float angle = (float)(360 / (2 * Mathf.PI) * Mathf.Acos(diffX / distance));

        if (point1.z - point2.z > 0)
        {
            angle = -angle;
        }

        return angle;

    }

}
