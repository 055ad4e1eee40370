/*
 * A serializable save record for one menu: its level, a buffered level, the upgrade items, and
 * integer start and end times.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using WelbeVel.Utility;

namespace WelbeVel.Hub
{
    [Serializable]
    public class MenuSaveData
    {
        public int Level;
        public int LevelBuffer;
        public List<InventoryItem> UpgradeItems = new List<InventoryItem>();
        public int StartTime;
        public int EndTime;
    }
}
