using UnityEngine;

namespace MissionMap
{
    /// <summary>
    /// A location marker on the map: while enabled, the map icon layer shows its location's icon
    /// over this transform.
    /// </summary>
    public class MapLocation : MonoBehaviour
    {
        public LocationID LocationID;
        public Vector2 IconOffset;

        private void OnEnable()
        {
            MissionMapEvents.RegisterMapIcon(transform, Database.Instance.GetLocation(LocationID), IconOffset);
        }

        private void OnDisable()
        {
            MissionMapEvents.RemoveMapIcon(transform);
        }
    }
}
