/*
 * Schedules and shows local notifications on Android. ScheduleLocalNotification packs the title,
 * the body and the extras (serialized as JSON) into a broadcast intent and sets a one-shot wake-up
 * alarm. When the alarm fires, LocalNotificationBroadcastReceiver hands that intent to
 * ShowNotification. ShowNotification posts a notification whose tap opens MainActivity, carrying
 * the same JSON extras and action.
 */
using System;
using Calritro.App.Core;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Webkit;
using Java.Util;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using System.Collections.Generic;

[assembly: Xamarin.Forms.Dependency(typeof(Calritro.App.Android.LocalNotification))]

namespace Calritro.App.Android
{
	public class LocalNotification : ILocalNotification
	{
		public const  string EXTRA_PARAMS = "EXTRA_PARAMS";
		public const string EXTRA_TITLE = "EXTRA_TITLE";
		public const string EXTRA_BODY = "EXTRA_BODY";
		/// <summary>
		/// Shared across calls to give each posted notification a random ID, so a new one generally
		/// does not replace an earlier one.
		/// </summary>
		private static System.Random mRandom = new System.Random ();

		public void RegisterForLocalNotification ()
		{

		}

		public void ScheduleLocalNotification (string title, string body, long fireIntervalInSecs, Dictionary<string, string> extras)
		{
			var alarmIntent = new Intent (Xamarin.Forms.Forms.Context, typeof(LocalNotificationBroadcastReceiver));
			alarmIntent.PutExtra (EXTRA_PARAMS, Newtonsoft.Json.JsonConvert.SerializeObject(extras));
			alarmIntent.PutExtra (EXTRA_TITLE, title);
			alarmIntent.PutExtra (EXTRA_BODY, body);
			string prodUri;
			// Requires non-null extras. A PRODUCT_SKU_URI entry becomes the intent action.
			// PendingIntent matching ignores extras, so without a distinct action a later schedule
			// reuses the same PendingIntent and replaces the pending alarm.
			extras.TryGetValue ("PRODUCT_SKU_URI", out prodUri);
			if (prodUri != null) {
				alarmIntent.SetAction (prodUri);
			}

			var pendingIntent = PendingIntent.GetBroadcast (Xamarin.Forms.Forms.Context, 0, alarmIntent , PendingIntentFlags.UpdateCurrent);
			var alarmManager = (AlarmManager)Xamarin.Forms.Forms.Context.GetSystemService (Context.AlarmService);
			// The trigger is wall-clock milliseconds, so 60 seconds fires at now plus 60000 ms and
			// wakes the device if it is asleep.
			alarmManager.Set (AlarmType.RtcWakeup, Java.Lang.JavaSystem.CurrentTimeMillis () + (fireIntervalInSecs*1000), pendingIntent);
		}
		public static void ShowNotification(Context context, Intent alarmIntent)
		{
			// Intents that carry no extras produce no notification.
			if (alarmIntent == null || alarmIntent.Extras == null)
				return;

			//Get Params.
			var mainActIntent = new Intent(context, typeof(MainActivity));
			mainActIntent.PutExtra (EXTRA_PARAMS,alarmIntent.GetStringExtra(EXTRA_PARAMS));
			// Copying the action keeps the activity intent distinct per product URI, just as the
			// alarm intent was.
			mainActIntent.SetAction(alarmIntent.Action);
			var notificationPendingIntent = PendingIntent.GetActivity(context, 0, mainActIntent, PendingIntentFlags.UpdateCurrent);			


			// On versions newer than KitKat, the large icon uses the dedicated notification asset;
			// older versions use the app icon.
			var appIcon =  BitmapFactory.DecodeResource (context.Resources, global::Android.OS.Build.VERSION.SdkInt > BuildVersionCodes.Kitkat ? Resource.Drawable.icon_notification_asset : Resource.Drawable.icon);
			var builder = new Notification.Builder(context)
				.SetAutoCancel(true)
				.SetContentIntent(notificationPendingIntent)
				.SetContentTitle(alarmIntent.GetStringExtra(EXTRA_TITLE))
				.SetContentText(alarmIntent.GetStringExtra(EXTRA_BODY))
				.SetSmallIcon(Resource.Drawable.icon_notification)
				.SetLargeIcon(appIcon);


			var notification = builder.Build();
			var notificationManager = context.GetSystemService(Context.NotificationService) as NotificationManager;
			notificationManager.Notify(mRandom.Next(), notification);
		}
	}

	[BroadcastReceiver]
	public class LocalNotificationBroadcastReceiver : BroadcastReceiver
	{
		public override void OnReceive(Context context, Intent intent)
		{
			LocalNotification.ShowNotification(context, intent);
		}
	}
}
