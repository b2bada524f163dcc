// Small working replacement for the camera rig of Unity's Standard Assets: the rig follows the
// target it is given.
using UnityEngine;

namespace UnityStandardAssets.Cameras
{
    public class FreeLookCam : MonoBehaviour
    {
        public float m_LookAngle;
        public Transform Target { get; private set; }

        public void SetTarget(Transform newTransform) => Target = newTransform;

        void Update()
        {
            if (Target) transform.position = Target.position;
        }
    }

    public class ProtectCameraFromWallClip : MonoBehaviour
    {
        public float closestDistance;
    }
}
