using UnityEngine;

/// <summary>
/// While following, keeps this object (an avalanche) where it was placed relative to the camera at the start of the
/// level, so that it comes down in view wherever the player has climbed to.
/// </summary>
public class CameraFollower : MonoBehaviour
{
    private Vector3 m_OffsetFromCamera;
    private bool m_Following = false;

    void Start()
    {
        Camera cam = Camera.main;
        if (cam != null)
        {
            m_OffsetFromCamera = transform.position - cam.transform.position;
        }
    }

    public void StartFollowing()
    {
        m_Following = true;
        FollowCamera();
    }

    public void StopFollowing()
    {
        m_Following = false;
    }

    void LateUpdate()
    {
        if (m_Following)
        {
            FollowCamera();
        }
    }

    private void FollowCamera()
    {
        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }

        Vector3 target = cam.transform.position + m_OffsetFromCamera;
        transform.position = new Vector3(target.x, target.y, transform.position.z);
    }
}
