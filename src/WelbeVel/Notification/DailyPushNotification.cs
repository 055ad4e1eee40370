/*
 * Keeps a rolling set of local notifications, each carrying a random quote from Quotes.
 * GenerateQuotes cancels the ids saved in SecurePlayerPrefs, schedules MaxNotification new
 * notifications two days apart and saves their ids for the next call. It runs on start, from a
 * DOTween delayed call set to one day (86400 seconds), and whenever all save data is deleted.
 */
using System;
using DG.Tweening;
using SA.Android.Notifications;
using SA.Common.Util;
using UnityEngine;

namespace WelbeVel.Notification
{
    /// <summary>
    /// Schedules daily push notifications from a set of quote.
    /// </summary>
    public class DailyPushNotification : Singleton<DailyPushNotification>
    {
        public string[] Quotes;
        /// <summary>
        /// The ids of the scheduled push notifications.
        /// </summary>
        protected int[] _pushNotificationIds;
        protected const string saveId = "DailyPushNotification";
        public int MaxNotification = 10;

        protected override void Ini()
        {
            
            GenerateQuotes();

            //Generates new push notifications from the quote list every TimeSpan.FromDays(1)
            DOVirtual.DelayedCall((int) TimeSpan.FromDays(1).TotalSeconds, () => { GenerateQuotes(); }, true);

            // After a wipe of save data, a new set is scheduled and its ids are saved again.
            SecurePlayerPrefs.OnDeleteAllSaveData += GenerateQuotes;

        }

        public override void OnDestroy()
        {
            base.OnDestroy();
            
            SecurePlayerPrefs.OnDeleteAllSaveData -= GenerateQuotes;
        }

        public void GenerateQuotes()
        {

            _pushNotificationIds = Serialize.SerializeToString.XmlDeserializeFromString<int[]>(SecurePlayerPrefs.GetString(saveId, string.Empty));

            // An id of -1, which is returned when notifications are off, is skipped by
            // RemoveLocalNotifications.
            if (_pushNotificationIds != null)
            {
                for (int i = 0; i < _pushNotificationIds.Length; i++)
                {

                    PushNotification.RemoveLocalNotifications(_pushNotificationIds[i]);
                }
            }

                _pushNotificationIds = new int[MaxNotification];

            var prevID = -1;

            for (int i = 0; i < MaxNotification; i++)
            {
                int randomIndex = UnityEngine.Random.Range(0, Quotes.Length);

                // Only a repeat of the quote just before is avoided. With 5 quotes, a previous
                // index of 4 and a roll of 4, Mathf.Repeat(5, 5) gives 0. With a single quote the
                // index stays 0 and repeats.
                if (prevID == randomIndex)
                {
                    randomIndex =
                        (int) Mathf.Repeat(randomIndex + 1, Quotes.Length); //Limit repeats! Limit 1 repeat per time.
                }

                randomIndex = Mathf.Min(randomIndex, Quotes.Length - 1); //Out of range safety!
                // i = 0 gives 2 days and i = 9 gives 20, so 10 notifications cover every second
                // day up to day 20.
                int inDays = i * 2 + 2; //Start notification 2 days from now, repeat every 2 days.
                _pushNotificationIds[i] = PushNotification.ScheduleLocalNotification(Quotes[randomIndex],
                    TimeSpan.FromDays(inDays), IconType.DefaultIcon);
                prevID = randomIndex;
            }

            // The saved ids are the ones the next call cancels, so they are written after every
            // round of scheduling.
            SecurePlayerPrefs.SetString(saveId,WelbeVel.Serialize.SerializeToString.XmlSerializeToString(_pushNotificationIds));
        }
    }
}
