/// <summary>
/// Per-user preferences: location and metric toggles, toast switches for several events, a chat
/// lock status id, a custom sound choice, and an option to disable notifications at night, with its
/// from and to times kept as separate hour and minute bytes.
/// </summary>
public class UserSettings
{
  public bool isLocationEnabled { get; set; }
  public bool isMetricSystemEnabled { get; set; }
  public bool isToastEnabled { get; set; }
  public byte ChatLockStatusId { get; set; }
  public bool ToastOnAvailableCheckins { get; set; }
  public bool ToastNewChatMessage { get; set; }
  public bool ToastBusinessSold { get; set; }
  public bool ToastOutOfStock { get; set; }
  public bool UseCustomSFX { get; set; }
  public byte CustomSFXId { get; set; }
  public bool DisableNotificationsDuringNight { get; set; }
  public byte FromTimeHour { get; set; }
  public byte FromTimeMin { get; set; }
  public byte ToTimeHour { get; set; }
  public byte ToTimeMin { get; set; }
}
