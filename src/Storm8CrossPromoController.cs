/*
 * Once per install, collects device and advertising identifiers, posts them as a signed install
 * form to a cross-promotion server, and records success in PlayerPrefs so later launches skip the
 * post. Start runs as a coroutine. It returns at once if the flag is set; otherwise it replaces
 * null identifiers with empty strings, builds the form, waits for the request and parses the JSON
 * reply. Both form builders sign the request with a lower-case SHA-1 hex digest of the uppercased,
 * URL-escaped query string followed by a fixed suffix.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using Newtonsoft.Json;
using Belsavel.Core;
using UnityEngine;
using Utilities = CardGameFramework.Utilities;

public class Storm8CrossPromoController : MonoBehaviour {
    private string policy;
    private string mac;
    // iOS
    private string idfa;
    // iOS
    private string idfv;
    // Android
    private string asid;
    // Android
    private string adid;
    // Android
    private string advertisingId;

    /// <summary>
    /// -1 means the stored flag has not been read yet; 0 and 1 cache the PlayerPrefs value, so it
    /// is read at most once.
    /// </summary>
    private int sentInfoToServer = -1;
    private bool SentInfoToServer {
        get {
            if (sentInfoToServer == -1) {
                sentInfoToServer = PlayerPrefs.GetInt("SentInfoToServer", 0);
            }
            return sentInfoToServer == 1;
        }
        // Only true is persisted. Setting false changes the cached value for this session and
        // leaves the stored key untouched.
        set {
            if (value) {
                PlayerPrefs.SetInt("SentInfoToServer", 1);
                sentInfoToServer = 1;
            } else {
                sentInfoToServer = 0;
            }
        }
    }

    private System.Collections.IEnumerator Start() {
        if (SentInfoToServer) {
            yield break;
        }

        Utilities.DebugLog("=====Begin Storm 8 Cross Promote Info: ======");

        // CheckString turns null into an empty string, so the ToUpper and EscapeURL calls in the
        // form builders never receive null.
        mac = CheckString(DeviceUtils.Instance.MacAddress);
        idfa = CheckString(DeviceUtils.Instance.Idfa);
        idfv = CheckString(DeviceUtils.Instance.Idfv);
        asid = CheckString(DeviceUtils.Instance.Asid);
        adid = CheckString(DeviceUtils.Instance.Adid);
        advertisingId = CheckString(DeviceUtils.Instance.AdvertisingId);

        Utilities.DebugLog("Idfa: " + idfa);
        Utilities.DebugLog("Idfv: " + idfv);
        Utilities.DebugLog("Asid: " + asid);
        Utilities.DebugLog("Adid: " + adid);
        Utilities.DebugLog("Mac: " + mac);
        Utilities.DebugLog("AdvertisingId: " + advertisingId);

        // The Android form is built here on every platform; it carries mac plus asid, adid and
        // advertisingId.
        WWWForm form = GetAndroidWWWFormStorm8XP();
        WWW postRequest = new WWW("http://crosspromo.example/api.php", form);
        yield return postRequest;
        // A transport error skips parsing and leaves the flag unset, so the next launch tries
        // again.
        if (string.IsNullOrEmpty(postRequest.error)) {
            Utilities.DebugLog("Finish post request:" + postRequest.text);
            XPResponse response = JsonConvert.DeserializeObject<XPResponse>(postRequest.text);

            // Only a reply whose status is exactly "success" marks the install as sent. Any other
            // reply logs the server's message and allows a retry on a later launch.
            if (response != null && response.status == "success") {
                Utilities.DebugLog("Send successfully");
                SentInfoToServer = true;
            }
            else if (response == null) {
                Utilities.DebugLogError("response is null");
            } else {
                Utilities.DebugLogError("Error: " + response.message);
            }
        } else {
            Utilities.DebugLogError("Can't send request. Error " + postRequest.error);
        }
    }

    private string CheckString(string s) {
        return String.IsNullOrEmpty(s) ? string.Empty : s;
    }

    private WWWForm GetiOSWWWFormStorm8XP() {
        WWWForm form = new WWWForm();
        form.AddField("method", "install");

        form.AddField("mac", mac.ToUpper());
        form.AddField("idfa", idfa.ToUpper());
        form.AddField("idfv", idfv.ToUpper());

        // The signed string repeats the form fields in the same order, with each value URL-escaped
        // and uppercased; the posted fields themselves are uppercased but not escaped.
        string stringToGen = string.Format("method=install&mac={0}&idfa={1}&idfv={2}", WWW.EscapeURL(mac).ToUpper(), WWW.EscapeURL(idfa).ToUpper(), WWW.EscapeURL(idfv).ToUpper());
        Utilities.DebugLog("string to generate sig: " + stringToGen);

        // The suffix is appended only to the hashed string and is never sent as a field.
        stringToGen += "YOUR_SIGNATURE_SECRET";

        // GetHashString yields uppercase hex, so the result is lowercased before being sent as
        // sig.
        string sig = GetHashString(stringToGen).ToLower();
        Utilities.DebugLog("Signature: " + sig);
        form.AddField("sig", sig);
        form.AddField("points", 0);

        return form;
    }

    private WWWForm GetAndroidWWWFormStorm8XP() {
        WWWForm form = new WWWForm();
        form.AddField("method", "install");

        form.AddField("mac", mac.ToUpper());
 		form.AddField("asid", asid.ToUpper());
        form.AddField("adid", adid.ToUpper());
        form.AddField("advertisingId", advertisingId.ToUpper());

		// Uses the same signing scheme as the iOS form, with asid, adid and advertisingId in place
		// of idfa and idfv.
		string stringToGen = string.Format("method=install&mac={0}&asid={1}&adid={2}&advertisingId={3}", WWW.EscapeURL(mac).ToUpper(), WWW.EscapeURL(asid).ToUpper(), WWW.EscapeURL(adid).ToUpper(), WWW.EscapeURL(advertisingId).ToUpper());
        Utilities.DebugLog("string to generate sig: " + stringToGen);
        stringToGen += "YOUR_SIGNATURE_SECRET";

	    string sig = GetHashString(stringToGen).ToLower();

        Utilities.DebugLog("Signature: " + sig);
        form.AddField("sig", sig);
        form.AddField("points", 0);
        return form;
    }

    /// <summary>
    /// Gets the hash.
    /// </summary>
    /// <returns>The hash.</returns>
    /// <param name="inputString">The input.</param>
    private static byte[] GetHash(string inputString) {
        // SHA-1 over the UTF-8 bytes of the input gives a 20-byte digest.
        HashAlgorithm algorithm = SHA1.Create();
        return algorithm.ComputeHash(Encoding.UTF8.GetBytes(inputString));
    }

    /// <summary>
    /// Gets the hash string.
    /// </summary>
    /// <returns>The hash string.</returns>
    /// <param name="inputString">The input.</param>
    private static string GetHashString(string inputString) {
        StringBuilder sb = new StringBuilder();
        // Each byte becomes two uppercase hex digits, for example 0x0A gives "0A", so a 20-byte
        // digest yields 40 characters.
        foreach (byte b in GetHash(inputString)) {
            sb.Append(b.ToString("X2"));
        }
        return sb.ToString();
    }

	/// <summary>
	/// The shape of the JSON reply. Json.NET fills these public fields by name, and fields absent
	/// from the reply stay null.
	/// </summary>
	public class XPResponse {
		public string status;
		public string message;
	}
}
