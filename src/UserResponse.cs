/*
 * User account data; the constructor gives each new instance its own UserSettings object, so that
 * property starts non-null.
 */
using System;

public class UserResponse
{
    public Guid UserGuid { get; set; }
    public string Alias { get; set; }
    public bool isRegistered { get; set; }
    public int Id { get; set; }
    public UserSettings UserSettings { get; set; }
    public bool AlreadyHaveAnAccount { get; set; }
    public byte NumberAccounts { get; set; }

    public UserResponse()
    {
        UserSettings = new UserSettings();
    }

}
