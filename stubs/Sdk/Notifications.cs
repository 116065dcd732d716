// Stand-in for Assets.SimpleAndroidNotifications (the device's notifications): scheduled
// notifications are printed, one line each, and kept in NotificationManager.Scheduled until CancelAll.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleAndroidNotifications
{
	public enum NotificationIcon { Message }

	public class NotificationParams
	{
		public int Id;
		public TimeSpan Delay;
		public string Title;
		public string Message;
		public string Ticker;
		public bool Sound;
		public bool Vibrate;
		public bool Light;
		public NotificationIcon SmallIcon;
		public Color SmallIconColor;
		public string LargeIcon;
	}

	public static class NotificationManager
	{
		public static readonly List<NotificationParams> Scheduled = new List<NotificationParams>();

		/// <summary>
		/// Nothing is ever shown on a device; the Delay only goes into the printed line.
		/// </summary>
		public static void SendCustom(NotificationParams notificationParams)
		{
			Scheduled.Add(notificationParams);
			Console.WriteLine("Notification in " + notificationParams.Delay.TotalHours + " h: " + notificationParams.Title + " - " + notificationParams.Message);
		}
		public static void CancelAll() { Scheduled.Clear(); }
	}
}
