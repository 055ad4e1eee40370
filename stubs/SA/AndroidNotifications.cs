// Stand-in for Stan's Assets' Android Native notifications (SA.Android.Notifications, SA.Common.Util)
// and Ultimate Mobile's notification controller (UM_NotificationController): there is no phone here.
// The local notifications that would be handed to Android are kept in a list, and cancelling by id
// removes them from that same list, as both plug-ins talk to the one notification service of the phone.
using System.Collections.Generic;
using UnityEngine;

namespace SA.Android.Notifications
{
	public class AndroidNotificationBuilder
	{
		public int Id { get; private set; }
		public string Title { get; private set; }
		public string Message { get; private set; }
		/// <summary>Seconds from now until the notification shows.</summary>
		public int Time { get; private set; }
		public string IconName { get; private set; }
		public string LargeIcon { get; private set; }

		public AndroidNotificationBuilder(int id, string title, string message, int time)
		{
			Id = id;
			Title = title;
			Message = message;
			Time = time;
		}

		public void SetIconName(string name)
		{
			IconName = name;
		}

		public void SetLargeIcon(string name)
		{
			LargeIcon = name;
		}
	}

	/// <summary>The phone's scheduled notifications; a hidden object kept across scene loads holds them.</summary>
	public class AndroidNotificationManager : MonoBehaviour
	{
		static AndroidNotificationManager s_Instance;

		public readonly List<AndroidNotificationBuilder> Scheduled = new List<AndroidNotificationBuilder>();

		public static AndroidNotificationManager Instance
		{
			get
			{
				if (s_Instance == null)
				{
					GameObject go = new GameObject("AndroidNotificationManager");
					DontDestroyOnLoad(go);
					s_Instance = go.AddComponent<AndroidNotificationManager>();
				}
				return s_Instance;
			}
		}

		/// <summary>Returns the id of the scheduled notification.</summary>
		public int ScheduleLocalNotification(AndroidNotificationBuilder builder)
		{
			Scheduled.Add(builder);
			return builder.Id;
		}
	}
}

namespace SA.Common.Util
{
	public static class IdFactory
	{
		const string Key = "SA.IdFactory";

		/// <summary>A new id each call, kept in the prefs so ids stay unique across runs.</summary>
		public static int NextId
		{
			get
			{
				int id = PlayerPrefs.GetInt(Key, 0) + 1;
				PlayerPrefs.SetInt(Key, id);
				return id;
			}
		}
	}
}

public class UM_NotificationController
{
	public static readonly UM_NotificationController Instance = new UM_NotificationController();

	public void CancelAllLocalNotifications()
	{
		SA.Android.Notifications.AndroidNotificationManager.Instance.Scheduled.Clear();
	}

	public void CancelLocalNotification(int id)
	{
		SA.Android.Notifications.AndroidNotificationManager.Instance.Scheduled.RemoveAll(n => n.Id == id);
	}
}
