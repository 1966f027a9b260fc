using System.Collections;
using Newtonsoft.Json;
using UnityEngine;

/// <summary>
/// Asks the game server for the client variables at start: whether cross promotion is on, and
/// the promoted app's name, image and store link.
/// </summary>
public class ServerDataController : MonoBehaviour
{
    public static ServerDataController Instance;

    bool crossPromoOn;
    public string xpName;
    public string xpImageURL;
    public string xpStoreURL;

    class ClientVars
    {
        public bool crossPromoOn;
        public string xpName;
        public string xpImageURL;
        public string xpStoreURL;
    }

    void Awake()
    {
        Instance = this;
    }

    IEnumerator Start()
    {
        WWW www = new WWW(Constants.XP_OUT_URL);
        yield return www;
        if (string.IsNullOrEmpty(www.error))
        {
            ClientVars vars = JsonConvert.DeserializeObject<ClientVars>(www.text);
            crossPromoOn = vars.crossPromoOn;
            xpName = vars.xpName;
            xpImageURL = vars.xpImageURL;
            xpStoreURL = vars.xpStoreURL;
        }
        else
        {
            Utilities.DebugLogError("Can't get client vars: " + www.error);
        }
    }

    public bool IsCrossPromoOn()
    {
        return crossPromoOn;
    }
}
