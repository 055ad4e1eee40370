/*
 * Keeps deactivated ship transforms keyed by ship id while the component is enabled.
 * MissionMapEvents.OnSendToShipPool adds a ship and hides it, and OnRequestFromShipPool hands one
 * back and removes it from the pool. A returned transform is still inactive, so the requester must
 * activate it.
 */
using System.Collections.Generic;
using UnityEngine;

namespace MissionMap
{
    public class ShipPool : MonoBehaviour
    {
        class Ship
        {
            public string ShipId;
            public Transform Transform;

            public Ship(string shipId, Transform transform)
            {
                ShipId = shipId;
                Transform = transform;
            }
        }

        private List<Ship> pool = new List<Ship>();

        #region Unity Functions
        private void OnEnable()
        {
            MissionMapEvents.OnRequestFromShipPool += OnRequestFromShipPool;
            MissionMapEvents.OnSendToShipPool += OnSendToShipPool;
        }

        private void OnDisable()
        {
            MissionMapEvents.OnRequestFromShipPool -= OnRequestFromShipPool;
            MissionMapEvents.OnSendToShipPool -= OnSendToShipPool;
        }
        #endregion Unity Functions

        #region Auxiliary Functions
        private void OnSendToShipPool(Transform shipTransform, string shipId)
        {
			pool.Add(new Ship(shipId, shipTransform));
            shipTransform.gameObject.SetActive(false);
        }

        private Transform OnRequestFromShipPool(string shipId)
        {
            // Ids may repeat. FindIndex takes the earliest-added match, so ships sharing an id
            // come back in the order they were sent, and no match returns null.
            int shipIndex = pool.FindIndex(x => x.ShipId == shipId);
            if (shipIndex == -1) return null;
            Transform shipTransform = pool[shipIndex].Transform;
            pool.RemoveAt(shipIndex);
            return shipTransform;
        }
        #endregion Auxiliary Functions

        #region API Functions - Entry Points from Events
        #endregion API Functions - Entry Points from Events

    }
}
