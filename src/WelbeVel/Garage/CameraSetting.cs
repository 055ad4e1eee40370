using System;

namespace WelbeVel.Garage
{
    /// <summary>
    /// Shop camera preset of a ship, copied between ships as XML.
    /// </summary>
    [Serializable]
    public class CameraSetting
    {
    }
}
