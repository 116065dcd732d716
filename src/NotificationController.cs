using UnityEngine;
using System;
using Assets.SimpleAndroidNotifications;

public class NotificationController : MonoBehaviour
{
	private static NotificationController _instance;
	public static NotificationController Instance
	{
		get
		{
			if (!_instance)
			{
				_instance = FindObjectOfType<NotificationController>();
			}
			return _instance;
		}
	}

	private string[] titles;
	private string[] fronts;
	
	private void Start()
	{
		CancelNotifications();

		titles = new string[] {
			LanguageController.Instance.NOTIFY_TITLE1,
			LanguageController.Instance.NOTIFY_TITLE2,
			LanguageController.Instance.NOTIFY_TITLE3,
			LanguageController.Instance.NOTIFY_TITLE4
		};

		fronts = new string[] {
			LanguageController.Instance.NOTIFY_FRONT1,
			LanguageController.Instance.NOTIFY_FRONT2,
			LanguageController.Instance.NOTIFY_FRONT3,
			LanguageController.Instance.NOTIFY_FRONT4
		};
	}

	public void CancelNotifications()
	{
#if !UNITY_STANDALONE
		NotificationManager.CancelAll();
#endif
	}

	public void ScheduleNotifications()
	{
#if !UNITY_STANDALONE
		TimeSpan shortDelay = TimeSpan.FromHours(4);
		DateTime dateShort = DateTime.Now - shortDelay;

		TimeSpan mediumDelay = TimeSpan.FromHours(23);
		DateTime dateMedium = DateTime.Now - mediumDelay;
		
		TimeSpan longDelay = TimeSpan.FromHours(72);
		DateTime dateLong = DateTime.Now - longDelay;

		if (MoneyController.Instance != null && StateController.Instance != null && StateController.Instance.Office != null)
		{
			SetNotification(shortDelay,
				MoneyController.Instance.CalculateIncome(dateShort, MoneyController.Instance.rpps, StateController.Instance.Office.CurrentBonus),
				MoneyController.Instance.CalculateIncome(dateShort, MoneyController.Instance.mps, StateController.Instance.Office.CurrentBonus));
			SetNotification(mediumDelay,
				MoneyController.Instance.CalculateIncome(dateMedium, MoneyController.Instance.rpps, StateController.Instance.Office.CurrentBonus),
				MoneyController.Instance.CalculateIncome(dateMedium, MoneyController.Instance.mps, StateController.Instance.Office.CurrentBonus));
			SetNotification(longDelay,
				MoneyController.Instance.CalculateIncome(dateLong, MoneyController.Instance.rpps, StateController.Instance.Office.CurrentBonus),
				MoneyController.Instance.CalculateIncome(dateLong, MoneyController.Instance.mps, StateController.Instance.Office.CurrentBonus));
		}
#endif
	}

	private bool TimeBetween(DateTime datetime, TimeSpan start, TimeSpan end)
	{
		TimeSpan now = datetime.TimeOfDay;
		if (start < end)
		{
			return start <= now && now <= end;
		}
		// start time is after end time (it's the next day)
		return !(end < now && now < start);
	}

	private void SetNotification(TimeSpan delay, double rp, double money)
	{
		string title = titles[UnityEngine.Random.Range(0, titles.Length)];
		string front = fronts[UnityEngine.Random.Range(0, fronts.Length)];

		string middle = string.Empty;
		if (rp != 0 && money != 0)
		{
			middle = string.Format(LanguageController.Instance.NOTIFY_MIDDLERPMONEY, rp.ToGoodString(true), money.ToGoodString(true));
		}
		else if (rp != 0)
		{
			middle = string.Format(LanguageController.Instance.NOTIFY_MIDDLERP, rp.ToGoodString(true));
		}
		else if (money !=  0)
		{
			middle = string.Format(LanguageController.Instance.NOTIFY_MIDDLEMONEY, money.ToGoodString(true));
		}
		else
		{
			middle = LanguageController.Instance.NOTIFY_MIDDLENONE;
		}

		string back = middle == LanguageController.Instance.NOTIFY_MIDDLENONE ? string.Empty : LanguageController.Instance.NOTIFY_BACK;

		string message = string.Format("{0} {1} {2}", front, middle, back);

		var notificationParams = new NotificationParams
		{
			Id = UnityEngine.Random.Range(0, int.MaxValue),
			Delay = delay,
			Title = title,
			Message = message, 
			Ticker = "Formula Clicker",
			Sound = true,
			Vibrate = true,
			Light = true,
			SmallIcon = NotificationIcon.Message,
			SmallIconColor = new Color(0.65f, 0.65f, 0.65f),
			LargeIcon = "app_icon"
		};

		NotificationManager.SendCustom(notificationParams);
	}

	private void OnApplicationPause(bool pause)
	{
		if (Instance != null)
		{
			if (pause)
			{
				ScheduleNotifications();
			}
			else
			{
				CancelNotifications();
			}
		}
	}
}
