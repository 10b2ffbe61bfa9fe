/*
 * Receives payment results from the Android side on a scene object that survives scene loads, and
 * passes the third comma-separated field to a one-shot callback set by game code. Evledex4Unity
 * creates this object and sends its name to the pay class. SetCallback must run before the result
 * arrives, or the result is dropped.
 */
using UnityEngine;
using System;

public class AdPayCallback : MonoBehaviour
{

    #region AndroidPlugin
    private Action<string> callback;
    private static AdPayCallback mInstance;
    public static AdPayCallback Instance
    {
        get
        {
            return mInstance;
        }
    }

    void Awake()
    {
        Debug.Log("+++AdPayCallback Awake: ");
        mInstance = this;
        DontDestroyOnLoad(gameObject);
    }

    public void handleResult(string result)
    {
        Debug.Log("+++AdPayCallback handleResult: " + result);

        if (!string.IsNullOrEmpty(result))
        {
            // Example: "1,5,abc" gives status "1", id "5" and payload "abc"; a status of "1" needs
            // at least three fields.
            string[] payDatas = result.Split(',');
            if (payDatas[0].Equals("1"))
            {
                Debug.Log("+++AdPayCallback payid : " + payDatas[1]);
                Debug.Log("+++AdPayCallback payStr : " + payDatas[2]);
                if (callback != null)
                {
                    callback(payDatas[2]);
                    // Cleared so each registration is served by one result only.
                    callback = null;
                }
            }
        }
    }

    public void SetCallback(Action<string> action)
    {
        callback = action;
        // In debug mode the callback fires at once with the payload stored by the last Pay(int,
        // string).
        if (Evledex4Unity.Instance.isDebug)
        {
            callback(Evledex4Unity.Instance.debugPayStr);
        }
    }
    #endregion
}
