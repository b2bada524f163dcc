using UnityEngine;

// Moves its crane forward each frame until stopMove is set.
public class CranController : MonoBehaviour
{
    public bool stopMove;
    public float speed = 1f;

    void Update()
    {
        if (!stopMove)
        {
            transform.position += new Vector3(0, 0, speed * Time.deltaTime);
        }
    }
}
