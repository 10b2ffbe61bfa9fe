/*
 * Receives rewarded-video results from Android and runs a one-shot reward action on success. Each
 * frame it also watches touches on the native video icon, requests a video and registers the
 * reward that matches Evledex4Unity.curIconName. It delays full-screen ads with coroutines and
 * shows one once the pause timer runs 5 seconds with no touch. Icon state lives in Evledex4Unity,
 * and most rewards end by calling HiddenVideoIcon, which clears curIconName.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;

public class AdVedioCallBack : MonoBehaviour
{
  #region AndroidPlugin
  private Action callback;
  private static AdVedioCallBack mInstance;
  public static AdVedioCallBack Instance
  {
    get
    {
      return mInstance;
    }
  }
  void Awake()
  {
    Debug.Log("+++AdVedioCallBack Awake: ");
    mInstance = this;
    DontDestroyOnLoad(gameObject);
  }
  public void handleResult(string result)
  {
    Debug.Log("+++AdVedioCallBack handleResult: " + result);

    if (!string.IsNullOrEmpty(result))
    {
      // int.Parse throws on text that is not a number, and only 1 counts as success.
      int res = int.Parse(result);
      if (res == 1)
      {
        Debug.Log("+++AdVedioCallBack");
        if (callback != null)
        {
          callback();
          callback = null;
        }
      }
    }
  }

  public void SetCallback(Action action)
  {
    callback = action;
    // ShowVideoAd does nothing in debug mode, so the reward is granted here straight away.
    if (Evledex4Unity.Instance.isDebug)
    {
      Debug.Log("+++ [Debug]VideoAd callback");
      callback();
    }
  }

  #endregion


  float normalDelay = 0.2F;
  float overDelay = 0.2F;
  IEnumerator delayNomal(string index)
  {
    Debug.Log("+++ Ready To Show Nomal Delay");
    yield return new WaitForSeconds(normalDelay);
    Evledex4Unity.Instance.AndroidFullAd(index);
  }

  IEnumerator delayOver()
  {
    Debug.Log("+++ Ready To Show Over Delay");
    yield return new WaitForSeconds(overDelay);
    Evledex4Unity.Instance.AndroidFullAd("12");
  }

  public void showDelayFull(string index)
  {
    // The coroutine is started by name, so the string overload passes index as its single
    // argument.
    StartCoroutine("delayNomal", index);
  }

  public void showDelayOver()
  {
    StartCoroutine("delayOver");
  }

  //pauseAd timer
  float timeAtPauseStart = 0;
  bool isPause = false;

  public void stratPauseTimer()
  {
    Debug.Log("+++ PauseAd Timer Started!");
    timeAtPauseStart = Time.realtimeSinceStartup;
    isPause = true;
  }


  public void stopPauseTimer()
  {
    Debug.Log("+++ PauseAd Timer Stoped!");
    isPause = false;
  }

  public bool isNeedMoneyIcon = false;

  void Update()
  {
    if (isPause)
    {
      // realtimeSinceStartup keeps counting while timeScale is 0. Example: started at 100.0, the
      // ad "11" shows on the first frame after 105.0, and clearing isPause stops it repeating.
      if (Time.realtimeSinceStartup - timeAtPauseStart > 5)
      { //暂停超过5秒
        isPause = false;
        Evledex4Unity.Instance.AndroidFullAd("11");
      }
      // Any touch restarts the count, so only 5 untouched seconds trigger the ad.
      if (isPause && Input.touchCount > 0)
      {
        Debug.Log("+++ PauseAd Timer Restarted!");
        timeAtPauseStart = Time.realtimeSinceStartup;
      }
    }
    //点击三分钟弹窗区以外时区域隐藏弹窗
    if (Evledex4Unity.Instance.CheckNotInPopupIconArea() && Evledex4Unity.Instance.curIconName == "readyRewardPopup")
    {
      // CheckNotInPopupIconArea is true for a new touch outside the icon, so tapping anywhere else
      // dismisses the popup.
      Evledex4Unity.Instance.HiddenVideoIcon();
    }

    //点击各Icon区域唤起视频
    if (Evledex4Unity.Instance.CheckInVideoIconArea())
    {
      // The request goes out before the reward is registered, so in debug mode the reward runs
      // inside SetCallback on the same frame.
      if (Evledex4Unity.Instance.curIconName == "freeMoneyIcon")
      {
        Evledex4Unity.Instance.ShowVideoAd("18");
        SetCallback(freeMoneyCallback);
      }
      if (Evledex4Unity.Instance.curIconName == "victoryIcon")
      {
        Evledex4Unity.Instance.ShowVideoAd("18");
        SetCallback(victoryCallback);
      }
      if (Evledex4Unity.Instance.curIconName == "failIcon")
      {
        Evledex4Unity.Instance.ShowVideoAd("18");
        SetCallback(failCallback);
      }
      if (Evledex4Unity.Instance.curIconName == "ticketIcon")
      {
        Evledex4Unity.Instance.ShowVideoAd("18");
        SetCallback(ticketEventCallback);
      }
      if (Evledex4Unity.Instance.curIconName == "readyRewardPopup")
      {
        Evledex4Unity.Instance.ShowVideoAd("18");
        SetCallback(readyRwardCallback);
      }
    }
  }

  public void extraVideoCallback()
  {
  }

  void freeMoneyCallback()
  {
    isNeedMoneyIcon = true;
    Evledex4Unity.Instance.HiddenVideoIcon();
    // Arguments are money, gold, tickets, ticketsEvent, recovery and slow, in that order; this
    // grants 2500 money.
    Evledex4Unity.Instance.giveRewardCards(2500, 0, 0, 0, 0, 0);
  }

  void victoryCallback()
  {
    Evledex4Unity.Instance.giveRewardCards(0, 5, 0, 0, 0, 0);
    Evledex4Unity.Instance.HiddenVideoIcon();
  }

  void failCallback()
  {
    Evledex4Unity.Instance.giveRewardCards(4000, 0, 0, 0, 0, 0);
    Evledex4Unity.Instance.HiddenVideoIcon();
  }

  void ticketEventCallback()
  {
    // Unlike the other rewards, this one leaves the icon on screen.
    Evledex4Unity.Instance.giveRewardCards(0, 0, 0, 1, 0, 0);
  }

  void readyRwardCallback()
  {
    Evledex4Unity.Instance.giveRewardCards(0, 0, 0, 0, 2, 2); //给药剂
    Evledex4Unity.Instance.HiddenVideoIcon();
  }
}
