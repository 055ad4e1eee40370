using System;
using UnityEngine;

namespace WelbeVel.TimeTools
{
    /// <summary>
    /// UTC time that setting the device clock during a session does not move: the device's UTC
    /// time when first asked, advanced by the real time that has passed since the start.
    /// </summary>
    public static class ProtectedTime
    {
        static DateTime? _startTime;

        public static DateTime GetUTCTime()
        {
            if (_startTime == null)
                _startTime = DateTime.UtcNow.AddSeconds(-Time.realtimeSinceStartup);

            return _startTime.Value.AddSeconds(Time.realtimeSinceStartup);
        }
    }
}
