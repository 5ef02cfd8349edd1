using UnityEngine;

// Turns its object round the world's up axis, so that a 3D model is seen from every side; the collection share
// panel turns it on while it shows a model.
public class Rotate3DWorld : MonoBehaviour
{
    [SerializeField] private float m_DegreesPerSecond = 30f;

    private void Update()
    {
        transform.Rotate(Vector3.up, m_DegreesPerSecond * Time.deltaTime, Space.World);
    }
}
