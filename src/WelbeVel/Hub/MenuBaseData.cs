using UnityEngine;
using WelbeVel.Serialize;

namespace WelbeVel.Hub
{
    /// <summary>
    /// A hub building. Its level is kept in a MenuSaveData, saved as XML in SecurePlayerPrefs
    /// under "ID_Menu"; its menu tabs are components on the same GameObject.
    /// </summary>
    public class MenuBaseData : MonoBehaviour
    {
        public string ID;

        public event EventManager.Event OnDataChange;

        MenuSaveData saveData;

        MenuSaveData SaveData
        {
            get
            {
                if (saveData == null)
                    saveData = SerializeToString.XmlDeserializeFromString<MenuSaveData>(SecurePlayerPrefs.GetString(ID + "_Menu", string.Empty)) ?? new MenuSaveData();

                return saveData;
            }
        }

        public int GetLevel()
        {
            return SaveData.Level;
        }

        /// <summary>
        /// Null when the building has no tab of that type.
        /// </summary>
        public T GetMenuTab<T>() where T : class
        {
            return GetComponent(typeof(T)) as T;
        }
    }
}
