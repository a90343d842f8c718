/*
 * Moves a bullet in a straight line after StartBullet and deactivates its GameObject, without
 * destroying it, when its lifetime runs out.
 */
using UnityEngine;



[AddComponentMenu("Jalvovik/Projectiles/Bullet")]
public class Bullet : MonoBehaviour
{
    private Transform myTransform;

    private bool isActive;

    private Vector3 direction;
    private float speed;
    private float deactivateDelay;


    private void Awake()
    {
        myTransform = transform;
    }


    private void Update()
    {
        if (isActive)
        {
            deactivateDelay -= Time.deltaTime;
            if (deactivateDelay <= 0)
            {
                isActive = false;

                gameObject.SetActive(false);
            }
            else
            {
                // Translate defaults to local space, so the normalized direction is read in the
                // bullet's own axes.
                myTransform.Translate(direction * Time.deltaTime * speed);
            }
        }
    }


    public void StartBullet (Vector3 direction, float speed, float deactivateDelay)
    {
        this.direction = direction.normalized;
        this.speed = speed;
        // The lifetime is stretched by 20 percent. For example, a delay of 0.5 keeps the bullet
        // alive for 0.6 seconds.
        this.deactivateDelay = deactivateDelay*1.2f;

        isActive = true;
    }
}
