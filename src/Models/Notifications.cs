/*
 * Schedules local notifications for the daily level and for an upcoming sale through
 * NotificationUtil. Each kind has its own fixed id, and its text is localized by key. One instance
 * is created lazily on the first access to Instance, and the private constructor blocks any other
 * construction. Delays are passed in seconds: the daily one is a fixed number of hours from
 * Consts, and the sale one comes from the sale start date stored in PlayerSettings.
 */
using Fillwords.Utils.Localization;
using Fillword.Utils;

using UnityEngine;
using System;

namespace Fillwords.Models
{
  public class Notifications
  {
    static Notifications _instance;
    public static Notifications Instance
    {
      get
      {
        if (_instance == null)
        {
          _instance = new Notifications();
        }
        return _instance;
      }
    }
    private Notifications() { }

    private static readonly int DailyLevelNotificationId = 1;
    private static readonly int SaleNotificationId = 2;
    private static readonly int TestNotificationId = 1000;

    public void UpdateDailyLevelNotification()
    {
      // The delay converts hours to seconds, e.g. a setting of 24 gives 24 * 60 * 60 = 86400.
      NotificationUtil.NotificationMessage(
        DailyLevelNotificationId,
        LocalizedStringHelper.Instance.LocalizedString("Notification.DailyLevel.Title", ""),
        LocalizedStringHelper.Instance.LocalizedString("Notification.DailyLevel.Title", ""),
        LocalizedStringHelper.Instance.LocalizedString("Notification.DailyLevel.Message", ""),
        Consts.DailyLevelDelayHours * 60 * 60);
    }

    public void UpdateSaleNotification()
    {
      // A start date in the past, or one under a minute away, schedules nothing. Otherwise the
      // notification fires one minute after the start, e.g. a sale 600 seconds away schedules at
      // 660.
      int secondsToSale = (int)(PlayerSettings.Instance.SaleStartDate - DateTime.Now).TotalSeconds;
      if (secondsToSale > 60)
      {
        NotificationUtil.NotificationMessage(SaleNotificationId, 
          LocalizedStringHelper.Instance.LocalizedString("Notification.Sale.Title", ""),
          LocalizedStringHelper.Instance.LocalizedString("Notification.Sale.Title", ""),
          LocalizedStringHelper.Instance.LocalizedString("Notification.Sale.Message", ""),
          secondsToSale + 60);
      }
    }

    public void TestNotification()
    {
      // Fires after 10 seconds with fixed, unlocalized text, under an id kept apart from the real
      // notification ids.
      NotificationUtil.NotificationMessage(TestNotificationId, "Test Notification Title", "Test Notification Title", "Message", 10);
    }
  }
}
