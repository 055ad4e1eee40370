using UnityEngine;

namespace MissionMap
{
    /// <summary>
    /// The player's ship on the map: while enabled, it answers the map's player request with its
    /// transform.
    /// </summary>
    public class MapPlayerShip : MonoBehaviour
    {
        private void OnEnable()
        {
            MissionMapEvents.OnRequestPlayer += OnRequestPlayer;
        }

        private void OnDisable()
        {
            MissionMapEvents.OnRequestPlayer -= OnRequestPlayer;
        }

        private Transform OnRequestPlayer()
        {
            return transform;
        }
    }
}
