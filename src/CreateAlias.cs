/*
 * Data object that carries an alias with device, account, version, language and platform fields,
 * on top of AppKey's members.
 */
using UnityEngine;
using UnityEngine.UI;
using Newtonsoft.Json;

public class CreateAlias : AppKey
{
    public string Alias { get; set; }
    public string UniqueDeviceId { get; set; }
    public string LiveId { get; set; }
    public int VersionId { get; set; }
    public string LanguageCode { get; set; }
    public byte PlatformId { get; set; }
}
