using UnityEngine;

namespace WelbeVel.Garage
{
    /// <summary>
    /// The garage camera: takes the pose and field of view of a ship's camera preset.
    /// </summary>
    [RequireComponent(typeof(Camera))]
    public class ShopCamera : MonoBehaviour
    {
        public void UpdateCameraSettings(CameraSetting setting)
        {
            transform.localPosition = setting.Position;
            transform.localEulerAngles = setting.Rotation;
            GetComponent<Camera>().fieldOfView = setting.FieldOfView;
        }
    }
}
