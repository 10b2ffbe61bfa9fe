/*
 * Acts as a lazily created singleton that links the game to two Android Java classes, one for ads
 * and one for payments, through static calls that usually pass the current Unity activity. The
 * first access to Instance runs Init, which looks up both classes and the activity, initialises
 * them, and creates the two persistent callback objects the Java side addresses by name. It tracks
 * which native video icon is showing, and AdVedioCallBack reads this every frame to choose a
 * reward. Rewards are built as cards in a UI prefab. A flag in PlayerPrefs switches off only
 * full-screen ads.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class Evledex4Unity
{
  #region AndroidPlugin

  private readonly string AndroidAdClassName = "com.offsagree.OffAgreeAhead";
  private readonly string UnityPlayerName  = "com.unity3d.player.UnityPlayer";
  private readonly string AndroidPayClassName = "sdecom.sdecohioff.PayAlloyOff";
  private static Evledex4Unity mInstance;
  private AndroidJavaClass mAndroidAdClass;
  private AndroidJavaClass mAndroidPayClass;
  private AndroidJavaObject mActivity;
  private AndroidJavaObject mWindow;
  private bool isShowVideoIcon = false;
  internal string debugPayStr = "";
  /// <summary>
  /// Empty means no icon is shown. ShowVideoIcon sets it, HiddenVideoIcon clears it, and
  /// showGiftVideoIcon replaces it with the base name.
  /// </summary>
  public string curIconName = "";
  private string[] iconNamesSpecial = {
      "freeDeadShotIcon10",
      "freeDeadShotIcon9",
      "freeDeadShotIcon8",
      "freeDeadShotIcon7",
      "freeDeadShotIcon6",
      "freeDeadShotIcon5",
      "freeDeadShotIcon4",
      "freeDeadShotIcon3",
      "freeDeadShotIcon2",
      "freeDeadShotIcon1"
    };
  public string BeforeOpenStoreIcon = "";

  public static Evledex4Unity Instance
  {
    get
    {
      // Init creates GameObjects, so the first access must come from Unity's main thread.
      if (mInstance == null)
      {
        mInstance = new Evledex4Unity();
        mInstance.Init();
      }
      return mInstance;
    }
  }

  internal bool isDebug = false;

  private void Init()
  {
    if (mAndroidAdClass == null)
      mAndroidAdClass = new AndroidJavaClass(AndroidAdClassName);
    if (mAndroidPayClass == null)
      mAndroidPayClass = new AndroidJavaClass(AndroidPayClassName);

    if (mActivity == null)
    {
      // The using block disposes only the temporary class handle, and the activity reference is
      // kept.
      using (AndroidJavaClass jc = new AndroidJavaClass(UnityPlayerName))
      {
        mActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
      }
    }

    if (mAndroidAdClass != null && mActivity != null) mAndroidAdClass.CallStatic("init", mActivity);
    if (mAndroidPayClass != null && mActivity != null) mAndroidPayClass.CallStatic("onCreate", mActivity);
    if (mWindow == null && mActivity != null)
    {
      mWindow = mActivity.Call<AndroidJavaObject>("getWindow");
    }

    GameObject go = new GameObject();
    go.name = "AdVedioCallBack";
    // The name is sent before the component is added. The component's Awake sets
    // AdVedioCallBack.Instance, which ShowFullScreenAd relies on.
    SetHandleName(go.name);
    go.AddComponent<AdVedioCallBack>();

    GameObject go1 = new GameObject();
    go1.name = "PayCallback";
    // The pay class gets the name "PayCallback" so that it can address the AdPayCallback object.
    if (mAndroidPayClass != null) mAndroidPayClass.CallStatic("setHandleName", go1.name);
    go1.AddComponent<AdPayCallback>();
  }

  private void SetHandleName(string name)
  {
    mAndroidAdClass.CallStatic("setHandleName", mActivity, name);
  }

  public void ShowBanner(string position)
  {
    mAndroidAdClass.CallStatic("showBanner", mActivity, position);
  }
  public void CloseBanner()
  {
    Debug.Log("+++ Close banner For init");
    mAndroidAdClass.CallStatic("closeBanner", mActivity);
  }

  public void FbShare()
  {
    Debug.Log("+++ Share To Fb");
    mAndroidAdClass.CallStatic("shareFb", mActivity);
  }

  public void SetAdFree()
  {
    Debug.Log("+++ Ads is free now");
    PlayerPrefs.SetInt("IS_ADS_FREE", 1);
  }
  public void AndroidFullAd(string type)
  {
    // The flag blocks only full-screen ads; banners and videos still show.
    if (PlayerPrefs.GetInt("IS_ADS_FREE", 0) == 1)
    {
      Debug.Log("+++ FullAd: " + type + " is Free");
      return;
    }
    Debug.Log("+++ ShowFullScreenAd: " + type);
    mAndroidAdClass.CallStatic("showFullAd", mActivity, type);
  }
  public void ShowFullScreenAd(string type)
  {
    // This goes through a coroutine, so the ad appears after normalDelay, which is 0.2 s.
    AdVedioCallBack.Instance.showDelayFull(type);
  }


  public void ShowVideoAd(string type)
  {
    // In debug mode no video is requested, and AdVedioCallBack.SetCallback grants the reward at
    // once.
    if (isDebug)
    {
      Debug.Log("+++ [Debug]ShowVideoAd");
      return;
    }
    Debug.Log("+++ ShowVideoAd: " + type);
    mAndroidAdClass.CallStatic("showVideo", mActivity, type);
  }
  public void ExitGame()
  {
    if (mAndroidAdClass != null)
    {
      Debug.Log("+++ ExitGame: ");
      mAndroidAdClass.CallStatic("showExitDialog", mActivity, "Are you sure exit game?");
    }
  }

  public void Pay(int payid)
  {
    if (mAndroidPayClass != null)
    {
      Debug.Log("+++ pay id: " + payid);
      mAndroidPayClass.CallStatic("doCharge", payid);
    }
  }

  public void Pay(int payid, string payStr)
  {
    if (mAndroidPayClass != null)
    {
      Debug.Log("+++ pay id: " + payid);
      // The payload is kept so that AdPayCallback.SetCallback can return it in debug mode.
      debugPayStr = payStr;
      mAndroidPayClass.CallStatic("doCharge", payid, payStr);
    }
  }

  public void ShowToast(string s)
  {
    Debug.Log("+++Show Tosat：" + s);
    mAndroidAdClass.CallStatic("toast", s);
  }

  public long getFakeServerTime()
  {
    System.DateTime dtStart = new System.DateTime(1970, 1, 1);
    // Gives seconds since the Unix epoch worked out from local DateTime.Now, so the value includes
    // the device's time-zone offset.
    return (System.DateTime.Now.Ticks - dtStart.Ticks) / System.TimeSpan.TicksPerSecond;
  }

  public void Toast(string msg)
  {
    Debug.Log("+++ Show Toast:" + msg);
    mAndroidAdClass.CallStatic("showAlertDialog", msg);
  }

  public void ShowVideoRewardDlg(int gold)
  {
    string content = string.Format("Congratulations! Get a double rewards, Gold: {0}", gold);
    Toast(content);
  }

  public void ShowVideoIcon(string imgName, string position, int x, int y, int w, int h, bool animation)
  {
    // Both fields are set before the native call, so touch checks match this icon from the next
    // frame.
    isShowVideoIcon = true;
    curIconName = imgName;
    mAndroidAdClass.CallStatic("showVideoIcon", imgName, position, x, y, w, h, animation);
  }

  public void HiddenVideoIcon()
  {
    isShowVideoIcon = false;
    curIconName = "";
    mAndroidAdClass.CallStatic("hiddenVideoIcon");
  }

  public void ShowVideoIcon()
  {
    ShowVideoIcon("doublereward_icon", "14", 70, 30, 226, 165, true);
  }

  public bool CheckInVideoIconArea()
  {
    // Only the first touch counts, and only in its Began phase, so a finger held down triggers
    // once.
    if (!isShowVideoIcon)
      return false;
    if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
    {
      float x = Input.GetTouch(0).position.x;
      float y = Input.GetTouch(0).position.y;
      bool flag = mAndroidAdClass.CallStatic<bool>("checkVideoIconClick", x, y);
      Debug.Log("+++ CheckInVideoIconArea : x: " + x + " y: " + y + "flag: " + flag);
      return flag;
    }
    return false;
  }

  public bool CheckNotInPopupIconArea()
  {
    // Returns true when no icon is shown, false when there is no new touch, and otherwise the
    // opposite of the native hit test.
    if (curIconName == "")
      return true;
    if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began)
    {
      float x = Input.GetTouch(0).position.x;
      float y = Input.GetTouch(0).position.y;
      bool flag = mAndroidAdClass.CallStatic<bool>("checkVideoIconClick", x, y);
      Debug.Log("+++ CheckInVideoIconArea : x: " + x + " y: " + y + "flag: " + flag);
      return !flag;
    }
    return false;
  }

  public string dealText(string stringIn)
  {
    // Returns the input unchanged and only logs it.
    Debug.Log("+++ StringIn== " + stringIn + " ---StringOut== " + stringIn);
    return stringIn;
  }

  public void LogGOsChildsName(GameObject go)
  {
    Transform[] gos = go.GetComponentsInChildren<Transform>();
    string str = "+++ GameObject " + go.name + " has childs as follow: ";
    foreach (Transform tran in gos)
    {
      str += "\n" + tran.name;
    }
    Debug.Log(str);
  }

  public void HideChildeByName(GameObject go, string[] names)
  {
    Transform[] gos = go.GetComponentsInChildren<Transform>();
    string str = "+++ GameObject " + go.name + " has childs as follow: ";
    foreach (Transform tran in gos)
    {
      for (int i = 0; i < names.Length; i++)
      {
        // The list is collected beforehand, so children of a deactivated match are still visited.
        // The root itself can match as well.
        if (names[i] == tran.name)
        {
          tran.gameObject.SetActive(false);
          Debug.Log("+++ child [" + tran.name + "] has been deactivated");
        }
      }
      str += "\n" + tran.name;
    }
    Debug.Log(str);
  }

  public void LogComponetsName(GameObject go)
  {
    Component[] cmps = go.GetComponents<Component>();
    string str = "+++ GameObject " + go.name + " has components as follow: ";
    foreach (Component cmp in cmps)
    {
      str += "\n" + cmp.GetType();
    }
    Debug.Log(str);
  }

  public void plusLog(object obj)
  {
    Debug.Log("+++ " + obj);
  }

  //免费武器Icon
  public void showGiftVideoIcon(string baseName, string[] iconNames, bool isGiftOwned, int x, int y, int w, int h, bool isAni)
  {
    string slot = "19";
    // Owning the gift sets the count to the number of icons, which hides the icon below. Example:
    // with 3 names, a count of 1 shows iconNames[1] and a count of 3 shows nothing.
    if (isGiftOwned)
      PlayerPrefs.SetInt("ADS_COUNT_" + baseName, iconNames.Length);
    int showTimes = PlayerPrefs.GetInt("ADS_COUNT_" + baseName, 0);
    for (int i = 0; i < iconNames.Length; i++)
    {
      if (showTimes == i)
      { // 剩余次数等于显示的次序时显示
        ShowVideoIcon(iconNames[i], slot, x, y, w, h, isAni);
        // The base name replaces the image name, so no name that AdVedioCallBack checks matches
        // it.
        curIconName = baseName;
      }
    }
    if (showTimes == iconNames.Length)
    {
      HiddenVideoIcon();
    }
  }

  void OnGUI()
  {
    if (GUI.Button(new Rect(100, 100, 200, 100), "Switch isDebug"))
      Instance.isDebug = !Instance.isDebug;
  }

  public void setBeforeOpenIcon()
  {
    // Saved so showIconAfterCloseStore can bring the icon back; only the free-money and fail icons
    // are restored.
    BeforeOpenStoreIcon = curIconName;
  }


  public void showIconAfterCloseStore()
  {
    if (BeforeOpenStoreIcon == "freeMoneyIcon")
      showFreeMoneyIcon();
    else if (BeforeOpenStoreIcon == "failIcon")
      showFailRewardIcon();
  }

  //免费金币
  public void showFreeMoneyIcon()
  {
    ShowVideoIcon("freeMoneyIcon", "18", 1, 17, 214, 135, true);
  }
  //胜利奖励
  public void showVictoryRewardIcon()
  {
    ShowVideoIcon("victoryIcon", "18", 96, 70, 284, 149, true);
  }
  //失败奖励
  public void showFailRewardIcon()
  {
    ShowVideoIcon("failIcon", "18", 96, 70, 284, 149, true);
  }
  //转盘活动
  public void showTicketEventIcon()
  {
    ShowVideoIcon("ticketIcon", "18", 50, 90, 276, 108, true);
  }
  //准备奖励提示弹窗
  float lastTimeReadyIconShow = -120;
  public void show3MinRewardPopup()
  {
    // Example: the first show needs more than 180 s of runtime, and the starting value of -120
    // passes the cooldown. After that, shows are more than 120 s apart.
    if (Time.realtimeSinceStartup > 180 && Time.realtimeSinceStartup - lastTimeReadyIconShow > 120)
    {
      ShowVideoIcon("readyRewardPopup", "17", 50, 50, 568, 374, false);
      lastTimeReadyIconShow = Time.realtimeSinceStartup;
    }
  }

  public void giveRewardCards(int money, int gold, int tickets, int ticketsEvent, int recovery, int slow)
  {
    // The as cast gives null for a non-GameObject, and then nothing is granted.
    GameObject canvasObject = UnityEngine.Object.Instantiate(Resources.Load("MercenariosPrefabs/CanvasUIRecompensa")) as GameObject;
    if (canvasObject)
    {
      CanvasUIRecompensa canvas = canvasObject.GetComponent<CanvasUIRecompensa>();
      List<DataCard> cards = new List<DataCard>();
      List<int> counts = new List<int>();
      // Cards and counts stay parallel by index, with recovery first and slow second.
      if (recovery > 0)
      {
        cards.Add(getCardRewardByName("Recovery Health"));
        counts.Add(recovery);
      }
      if (slow > 0)
      {
        cards.Add(getCardRewardByName("Slow motion"));
        counts.Add(slow);
      }
      // Money, gold, tickets and ticketsEvent go to their own positions, and the remaining numeric
      // slots are zero.
      canvas.CreateSortedCardsFromClosedList(money, gold, 0, 0, 0, 0, tickets, ticketsEvent, 0, cards, counts);
    }
  }

  public DataCard getCardRewardByName(string name)
  {
    // Linear search by exact name that returns the first match, or null when nothing matches or
    // the list is empty.
    List<DataCard> cards = LoadCartas.allcards.cards;
    if (cards.Count > 0)
    {
      for (int i = 0; i < cards.Count; i++)
      {
        if (cards[i].name == name)
        {
          return cards[i];
        }
      }
    }
    else
    {
      Instance.plusLog("CanvasUIRecompensa.CreateSortedCardsFromClosedList=null");
    }
    return null;
  }

  public void showYesNoDialog(string title, string description, string yesText, string noText, Action yesAct, Action noAct)
  {
    AppExitManager.Instance.ModalDialog.Show(title, description, yesText, noText, yesAct, noAct);
  }
  #endregion
}
