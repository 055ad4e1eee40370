using System;
using SA.Android.Notifications;
using SA.Common.Util;
using UnityEngine;


namespace WelbeVel.Notification
{
	public static class PushNotification
	{
		private static bool notificationsEnabled = true;
		private static bool versionChecked;

		/// <summary>
		/// Checked lazily on first use and cached for the rest of the session. Only API level 26
		/// turns notifications off.
		/// </summary>
		static void CheckVersion()
		{
			versionChecked = true;
			using (AndroidJavaClass version = new AndroidJavaClass("android.os.Build$VERSION"))
			{
				notificationsEnabled = version.GetStatic<int>("SDK_INT") != 26;
			}
		}

		/// <summary>
		/// Schedules a push notification on the android device
		/// </summary>
		/// <returns>the ID of the pushnotification</returns>
		/// <param name="message">Message.</param>
		/// <param name="waitTime">Wait time.</param>
		/// <param name="iconType">Icon type.</param>
		public static int ScheduleLocalNotification(string message, TimeSpan waitTime,
			IconType iconType = IconType.DefaultIcon)
		{

			if (!versionChecked)
				CheckVersion();

			// -1 means nothing was scheduled. RemoveLocalNotifications skips it.
			if (!notificationsEnabled)
				return -1;

			// The delay is truncated to whole seconds, so 1.5 days gives 129600. The title is
			// Application.productName.
			AndroidNotificationBuilder n = new AndroidNotificationBuilder(IdFactory.NextId, Application.productName,
				message, (int)waitTime.TotalSeconds);
			// The icon names are the enum name in lower case, so DefaultIcon looks for
			// "defaulticon".
			n.SetIconName(iconType.ToString().ToLower());
			n.SetLargeIcon(iconType.ToString().ToLower());
			return AndroidNotificationManager.Instance.ScheduleLocalNotification(n);
		}

		/// <summary>
		/// Removes all local notifications on android device.
		/// Needs to run once somewhere to prevent showing the same pushnotifications twice.
		/// </summary>
		public static void RemoveAllLocalNotifications()
		{

			if (!versionChecked)
				CheckVersion();

			if (!notificationsEnabled)
				return;

			UM_NotificationController.Instance.CancelAllLocalNotifications();
		}
		
		public static void RemoveLocalNotifications(int id)
        {

	        if (!versionChecked)
		        CheckVersion();

	        if (!notificationsEnabled) 
		        return;

	        // Skips -1, the value ScheduleLocalNotification returns when it did not schedule
	        // anything.
	        if (id != -1)
				UM_NotificationController.Instance.CancelLocalNotification(id);
		}
	}
}
