/*
 * Slides this object along its right axis, away from its starting side of x = 0, at mov units per
 * second; destroyed after timeToDestroy seconds.
 */
using UnityEngine;

public class EnemyMov : MonoBehaviour
{
    public float mov = 0.1f;
    public float timeToDestroy;
    
    float direction;
    void Start()
    {
        Destroy(this.gameObject, timeToDestroy);
        direction = transform.position.x >= 0 ? -1 : 1;
    }

    
    void Update()
    {
            transform.Translate(Vector3.right * direction * mov * Time.deltaTime);
    }
}
