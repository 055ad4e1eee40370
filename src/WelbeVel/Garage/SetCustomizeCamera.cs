/*
 * Moves the shop camera to match the selected customization tab. UISwitchMenu index 0 uses the
 * ship's sail settings, 1 its flag settings and 2 its skin settings; other indexes leave the
 * camera alone. OnEnable subscribes to index changes and applies the current index at once.
 * OnDisable restores the ship's general shop camera settings and clears _initialized, so the next
 * enable runs Initialize again.
 */
using System;
using UnityEngine;
using WelbeVel.UI;

namespace WelbeVel.Garage {
    [RequireComponent (typeof (UISwitchMenu))]
    public class SetCustomizeCamera : MonoBehaviour {

        protected UISwitchMenu _switchMenu;
        protected ShopCamera _shopCamera;

        protected bool _initialized;

        protected GarageMenu _garageMenu;
        protected PlayerShipData _curPlayerData;

        protected bool _isSailOpen;

        protected virtual void OnEnable () {
            _switchMenu = GetComponent<UISwitchMenu> ();
            _switchMenu.OnIndexChanged.AddListener (IndexChanged);

            if (!_initialized) {
                Initialize ();
            }

            IndexChanged (_switchMenu.SelectedIndex);
        }

        protected virtual void OnDisable () {
            if (_curPlayerData != null) {
                _shopCamera.UpdateCameraSettings (_curPlayerData.ShopCameraSettings);
            }

            _switchMenu.OnIndexChanged.RemoveListener (IndexChanged);
            _initialized = false;
        }

        protected virtual void Initialize () {
            if (_shopCamera == null) {
                // Takes the first camera tagged MainCamera in Camera.allCameras; this runs only
                // while no ShopCamera is cached.
                _shopCamera = Array.Find (Camera.allCameras, a => a.CompareTag ("MainCamera")).GetComponent<ShopCamera> ();
            }

            if (_garageMenu == null) {
                _garageMenu = ItemSelect<GaragePlayer>.GetInstance ("Shop") as GarageMenu;
            }

            _initialized = true;
        }

        protected virtual void IndexChanged (int index) {
            if (!_initialized) {
                Initialize ();
            }

            if (_garageMenu == null || _garageMenu.CurrentItem == null) {
                return;
            }

            // The ship data is stored before the active check, so OnDisable restores the settings
            // of the latest ship even when the change came while inactive.
            _curPlayerData = _garageMenu.CurrentItem.PlayerShipData;

            if (!gameObject.activeSelf || _curPlayerData == null) {
                return;
            }

            switch (index) {
                case 0:
                    _shopCamera.UpdateCameraSettings (_curPlayerData.SailCustomizeCameraSettings);
                    break;
                case 1:
                    _shopCamera.UpdateCameraSettings (_curPlayerData.FlagCustomizeCameraSettings);
                    break;
                case 2:
                    _shopCamera.UpdateCameraSettings (_curPlayerData.SkinCustomizeCameraSettings);
                    break;
                default:
                    break;
            }
        }
    }
}
