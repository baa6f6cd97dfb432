/*
 * Static helpers shared by the screens. The HttpInfo and HttpInfoAuthorized overloads finish a
 * BestHTTP request by adding headers, optional Basic credentials and an optional UTF-8 JSON body,
 * then send it, so callers must set URL, method and callback first. The authorized overloads take
 * alias and password from the PlayerPrefs keys "Alias" and "UserGuid" rather than from parameters.
 * The remaining helpers format ordinal suffixes, hash a password into a digit string, fill a
 * Texture2D from an image response and show a one-button native alert.
 */
using System;
using Facebook.Unity;
using Newtonsoft.Json;
using System.Text;
using System.Security.Cryptography;
using System.Linq;
using BestHTTP.Authentication;
using BestHTTP;
using VacuumShaders.ResizePro;

using UnityEngine.SceneManagement;
using UnityEngine.Networking;
using UnityEngine.UI;
using UnityEngine;
using VoxelBusters.NativePlugins;


#pragma warning disable CS4014
public class ED_Helper
{
    /// <summary>
    /// This is the plainest form, with no body and no credentials; the Version header carries
    /// ED_GreedCityManager.VersionNum here and in most overloads.
    /// </summary>
    public static void HttpInfo(HTTPRequest request)
    {
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("Version", ED_GreedCityManager.VersionNum.ToString());
        request.Send();
    }

    public static void HttpInfo(HTTPRequest request, string content)
    {
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("Version", ED_GreedCityManager.VersionNum.ToString());
        // The body is the content string encoded as UTF-8; the caller must pass ready JSON,
        // because nothing here serializes or checks it.
        request.RawData  = System.Text.Encoding.UTF8.GetBytes(content);
        request.Send();
    }

    public static void HttpInfo(HTTPRequest request, int versionId, string alias, string password)
    {
        request.Credentials = new Credentials(AuthenticationTypes.Basic, alias, password);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("Version", ED_GreedCityManager.VersionNum.ToString());
        // X-Api-Version is added only by overloads that take versionId, and it is separate from
        // the app's Version header.
        request.AddHeader("X-Api-Version", versionId.ToString());
        request.Send();
    }

    public static void HttpInfo(HTTPRequest request, int versionId, string alias, string password, string content)
    {
        request.Credentials = new Credentials(AuthenticationTypes.Basic, alias, password);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("Version", ED_GreedCityManager.VersionNum.ToString());
        request.AddHeader("X-Api-Version", versionId.ToString());
        request.RawData = System.Text.Encoding.UTF8.GetBytes(content);
        request.Send();
    }

    public static void HttpInfo(HTTPRequest request, int versionId, string content)
    {
        // Sets an empty user name and password instead of the alias-based Basic credentials that
        // the other versioned overloads with a body use.
        request.Credentials = new Credentials(string.Empty, string.Empty);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("Version", ED_GreedCityManager.VersionNum.ToString());
        request.AddHeader("X-Api-Version", versionId.ToString());
        request.RawData = System.Text.Encoding.UTF8.GetBytes(content);
        request.Send();
    }

    /// <summary>
    /// Unlike the other overloads that send a body, this one adds no Version header. If the keys
    /// were never saved, both values default to empty strings and the request is still sent.
    /// </summary>
    public static void HttpInfoAuthorized(HTTPRequest request, string content)
    {
        string alias = string.Empty;
        string password = string.Empty;

        alias = PlayerPrefs.GetString("Alias", string.Empty);
        password = PlayerPrefs.GetString("UserGuid", string.Empty);

        request.Credentials = new Credentials(AuthenticationTypes.Basic, alias, password);
        request.AddHeader("Content-Type", "application/json");
        request.RawData = System.Text.Encoding.UTF8.GetBytes(content);
        request.Send();
    }

    public static void HttpInfoAuthorized(HTTPRequest request, int versionId, string content)
    {
        string alias = string.Empty;
        string password = string.Empty;

        alias = PlayerPrefs.GetString("Alias", string.Empty);
        password = PlayerPrefs.GetString("UserGuid", string.Empty);

        request.Credentials = new Credentials(AuthenticationTypes.Basic, alias, password);
        request.AddHeader("Content-Type", "application/json");
        request.AddHeader("Version", ED_GreedCityManager.VersionNum.ToString());
        request.AddHeader("X-Api-Version", versionId.ToString());
        request.RawData = System.Text.Encoding.UTF8.GetBytes(content);
        request.Send();
    }

    /// <summary>
    /// Adds no Content-Type because no body is sent.
    /// </summary>
    public static void HttpInfoAuthorized(HTTPRequest request)
    {
        string alias = string.Empty;
        string password = string.Empty;

        alias = PlayerPrefs.GetString("Alias", string.Empty);
        password = PlayerPrefs.GetString("UserGuid", string.Empty);

        request.Credentials = new Credentials(AuthenticationTypes.Basic, alias, password);
        request.AddHeader("Version", ED_GreedCityManager.VersionNum.ToString());
        request.Send();
    }

    public static void HttpInfoAuthorized(HTTPRequest request, int versionId)
    {
        string alias = string.Empty;
        string password = string.Empty;

        alias = PlayerPrefs.GetString("Alias", string.Empty);
        password = PlayerPrefs.GetString("UserGuid", string.Empty);

        request.Credentials = new Credentials(AuthenticationTypes.Basic, alias, password);
        request.AddHeader("Version", ED_GreedCityManager.VersionNum.ToString());
        request.AddHeader("X-Api-Version", versionId.ToString());
        request.Send();
    }

    /// <summary>
    /// Encodes the password as UTF-16 little-endian through UnicodeEncoding, hashes it with SHA-1
    /// and appends each of the 20 hash bytes as an unpadded decimal number with no separator. For
    /// example, bytes 10, 255, 3 give "102553", so the result is between 20 and 60 digits long.
    /// </summary>
    public static string HashPassword(string password)
    {

        UnicodeEncoding ByteConverter = new UnicodeEncoding();
        byte[] passwordAsBytes = ByteConverter.GetBytes(password);
        SHA1Managed sha1 = new SHA1Managed();
        byte[] hashBytes = sha1.ComputeHash(passwordAsBytes);

        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < hashBytes.Length; i++)
        {
            sb.Append(hashBytes[i]);
        }
        return sb.ToString();
    }
    
    /// <summary>
    /// The tens digit is checked first: for 11–13 and 111–113, floor(number/10) % 10 is 1 (112 → 11
    /// → 1), so they get "th". Otherwise the last digit picks st, nd or rd, e.g. 23 → "23rd" and
    /// 101 → "101st". Negatives fall to "th" because the C# remainder keeps the sign.
    /// </summary>
    public static string Ordinal(int number)
    {
        double tensDigit = Math.Floor(number / 10f) % 10;
        if (tensDigit == 1)
        {
            return number + "th";
        }

        switch (number % 10)
        {
            case 1:
                return number + "st";
            case 2:
                return number + "nd";
            case 3:
                return number + "rd";
            default:
                return number + "th";
        }
    }

    /// <summary>
    /// Applies the same digit rules as the int overload, for long values.
    /// </summary>
    public static string Ordinal(long number)
    {
        double tensDigit = Math.Floor(number / 10f) % 10;
        if (tensDigit == 1)
        {
            return number + "th";
        }

        switch (number % 10)
        {
            case 1:
                return number + "st";
            case 2:
                return number + "nd";
            case 3:
                return number + "rd";
            default:
                return number + "th";
        }
    }

    /// <summary>
    /// Applies the same digit rules but returns only the localized suffix from the "HOME" group,
    /// without the number.
    /// </summary>
    public static string OrdinalOnly(long number)
    {
        double tensDigit = Math.Floor(number / 10f) % 10;
        if (tensDigit == 1)
        {
            return Language.Get("ORDINAL_th", "HOME");
        }

        switch (number % 10)
        {
            case 1:
                return Language.Get("ORDINAL_st", "HOME");
            case 2:
                return Language.Get("ORDINAL_nd", "HOME");
            case 3:
                return Language.Get("ORDINAL_rd", "HOME");
            default:
                return Language.Get("ORDINAL_th", "HOME");
        }
    }

    /// <summary>
    /// Response callback for image downloads. req.Tag must hold the Texture2D to fill, because the
    /// bytes are loaded straight into it and nothing is returned.
    /// </summary>
    public static void ImageDownloaded(HTTPRequest req, HTTPResponse resp)
    {
        switch (req.State)
        {
            // The request finished without any problem.
            case HTTPRequestStates.Finished:
                if (resp.IsSuccess)
                {
                    Texture2D tex = req.Tag as Texture2D;

                    bool needsToLoad = false;
                    // If there's no Server header present, then 
                    if (!resp.HasHeader("server"))
                    {
                        // Without a Server header, the body is loaded only when content-type is
                        // png or jpeg; with one, it is loaded whatever the content type.
                        if (resp.HasHeaderWithValue("content-type", "image/png") ||
                            resp.HasHeaderWithValue("content-type", "image/jpeg"))
                            needsToLoad = true;
                    }
                    else
                        needsToLoad = true;

                    if (needsToLoad)
                        tex.LoadImage(resp.Data);
                }
                else
                {
                    // A non-success status leaves the texture untouched and logs the code, message
                    // and body.
                    Debug.LogWarning(string.Format("Request finished Successfully, but the server sent an error. Status Code: {0}-{1} Message: {2}",
                       resp.StatusCode,
                       resp.Message,
                       resp.DataAsText));
                }
                break;

            // The request finished with an unexpected error. The request's Exception property may contain more info about the error.
            case HTTPRequestStates.Error:
                // Any state value not listed in this switch does nothing.
                Debug.LogError("Request Finished with Error! " + (req.Exception != null ? (req.Exception.Message + "\n" + req.Exception.StackTrace) : "No Exception"));
                break;

            // The request aborted, initiated by the user.
            case HTTPRequestStates.Aborted:
                Debug.LogWarning("Request Aborted!");
                break;

            // Connecting to the server is timed out.
            case HTTPRequestStates.ConnectionTimedOut:
                Debug.LogError("Connection Timed Out!");
                break;

            // The request didn't finished in the given time.
            case HTTPRequestStates.TimedOut:
                Debug.LogError("Processing the request Timed Out!");
                break;
        }
    }

    /// <summary>
    /// A button argument equal to "Ok", including the default, is replaced by the localized "Ok"
    /// text; any other label is shown as given. The press callback is empty, so the dialog only
    /// informs the user.
    /// </summary>
    public static void ShowMessageBox(string header, string description, string button = "Ok")
    {
        if(button == "Ok")
        {
            button = Language.Get("Ok");
        }

        NPBinding.UI.ShowAlertDialogWithSingleButton(header, description, button, delegate (string _buttonPressed) { });
    }
}
#pragma warning restore
