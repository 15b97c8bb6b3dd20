/*
 * Starts a rewarded video ad through the current Android activity and hands the reward to the
 * screen that asked for it. TouchShowVideo must run first: it stores the requested type in iType
 * and clears isAdsClose, then calls the Java method ShowAd. GetReward later reads iType to pick
 * the receiver, and uses isAdsClose so that only one reward goes out per request.
 */
using System.Collections.Generic;
using UnityEngine;
using ELNOVO.Global;
using ELNOVO.Game;
using Prj.Lobby;
using Prj.Popup;
using ELNOVO.Platform;

public class AdsMgr : MonoBehaviour
{
    /// <summary>
    /// Ad type from the latest TouchShowVideo call; GetReward routes the reward on it.
    /// </summary>
    DEFINE.AD iType;

    public static AdsMgr Inst = null;
    
    /// <summary>
    /// Set true once a reward is delivered and false by each new request, so repeat GetReward calls
    /// for the same ad do nothing.
    /// </summary>
    bool isAdsClose = false;
    
    public string IOS_ID = "######## VUNGLE AD ID FOR iOS ########";
    public string AND_ID = "######## VUNGLE AD ID FOR Android ########";
    // Use this for initialization

    void Awake()
    {
        Inst = this;
        Init();
    }
    
    public void Init()
    {
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
    }

    void onAdStartedEvent()
    {
        Debug.Log("onAdStartedEvent");
    }

    /// <summary>
    /// Counts the view through SaveData.ad, which saves at once, then routes: COIN, QUEST and
    /// RANDOM go to LobbyMgr.EndAd, CONTINUE to PopupContinue and COINSHOP to PopupCoinShop. NONE
    /// or NUM only counts. A scene object named Lobby or POPUP must exist for the matching case.
    /// </summary>
    public void GetReward()
    {
        if (isAdsClose)
            return;
        Debug.Log("The ad was successfully shown.");
        SaveData.Inst.ad++;
        isAdsClose = true;
        switch (iType)
        {
        case DEFINE.AD.COIN:
            GameObject.Find("Lobby").GetComponent<LobbyMgr>().EndAd(iType, true);
            break;
        case DEFINE.AD.QUEST:
            GameObject.Find("Lobby").GetComponent<LobbyMgr>().EndAd(iType, true);
            break;
        case DEFINE.AD.CONTINUE:
            GameObject.Find("POPUP").GetComponentInChildren<PopupContinue>().ContinueGame();
            break;
        case DEFINE.AD.COINSHOP:
            GameObject.Find("POPUP").GetComponentInChildren<PopupCoinShop>().ReturnAd(true);
            break;
        case DEFINE.AD.RANDOM:
            GameObject.Find("Lobby").GetComponent<LobbyMgr>().EndAd(iType, true);
            break;
        }
    }

    void adPlayableEvent(bool playable)
    {
        Debug.Log("adPlayableEvent: " + playable);
    }

    /// <summary>
    /// The enum is logged as an int, so QUEST is sent as AdType 2. iType is stored before the
    /// native call so that the reward step can read it.
    /// </summary>
    public void TouchShowVideo(DEFINE.AD _iType)
    {
        GLOBAL.bAdReady = true;
        Dictionary<string, object> dic = new Dictionary<string, object>();
        dic["AdType"]       = (int)_iType;
        Analytics.Inst.onAdRequested(dic);
        
        iType = _iType;
        isAdsClose = false;
        
        // Both JNI handles are disposed when the method ends.
        using var c = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        if (c == null)
            return;
        
        using var activity = c.GetStatic<AndroidJavaObject>("currentActivity");
        if (activity == null)
            return;

        activity.Call("ShowAd");
    }

    public void VideoReadyCheck()
    {
        //안드로이드에서 광고준비체크용
        GLOBAL.bAdReady = true;
    }
}
