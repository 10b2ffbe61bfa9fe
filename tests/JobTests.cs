/*
 * Exercises the Evledex4Unity singleton against the simulated engine and the Android-side classes,
 * judging it by the lines those classes print, the PlayerPrefs values it leaves and its
 * curIconName. Run redirects Console.Out to a StringWriter, performs an action, then advances Host
 * by whole 0.1 s frames, so each assertion sees only that window's output. The singleton, the
 * callback objects, PlayerPrefs, PayAlloyOff.paid and Host's clock are static and carry over from
 * test to test. InWrittenOrder therefore fixes the order, and tests that change a shared flag set
 * it back.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;
using Xunit.Sdk;
using sdecom.sdecohioff;

// The tests share the one Evledex4Unity.Instance and the engine's clock, so they run in the order they are written.
public class InWrittenOrder : ITestCaseOrderer
{
    public IEnumerable<T> OrderTestCases<T>(IEnumerable<T> testCases) where T : ITestCase
    {
        // A method's MetadataToken grows with its place in the class, so sorting by it runs the
        // tests top to bottom; the first test relies on this to be the first to read
        // Evledex4Unity.Instance.
        return testCases.OrderBy(t => t.TestMethod.Method.ToRuntimeMethod().MetadataToken);
    }
}

[TestCaseOrderer("InWrittenOrder", "tests")]
public class JobTests
{
    /// <summary>
    /// Captured before any redirection so that Run can put the console back even when act throws.
    /// </summary>
    static readonly TextWriter stdout = Console.Out;
    static Evledex4Unity game => Evledex4Unity.Instance;

    // Runs act, then frames of 0.1 s for the given seconds; gives back what was printed meanwhile.
    static string Run(Action act, float seconds = 0.1f)
    {
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            act();
            // The frame count is seconds × 10, rounded: 0 gives none, 0.2 gives 2 and 1.2 gives
            // 12. Each frame first delivers queued SDK messages, so an answer queued by act
            // arrives in the first frame.
            for (int i = 0; i < Math.Round(seconds * 10); i++)
                Host.Frame(0.1f);
        }
        finally
        {
            Console.SetOut(stdout);
        }
        return output.ToString();
    }

    [Fact]
    public void StartUpMakesTheCallbackObjectsAndNamesThemToTheSdks()
    {
        // Zero seconds runs no frame, so the expected lines must come from creating the singleton
        // itself.
        string output = Run(() => { var unused = Evledex4Unity.Instance; }, 0);

        Assert.Contains("ad sdk: init", output);
        Assert.Contains("pay sdk: created", output);
        Assert.Contains("activity: window read", output);
        Assert.Contains("ad sdk: answers go to AdVedioCallBack", output);
        Assert.Contains("pay sdk: answers go to PayCallback", output);
        Assert.Same(AdVedioCallBack.Instance, GameObject.Find("AdVedioCallBack").GetComponent<AdVedioCallBack>());
        Assert.Same(AdPayCallback.Instance, GameObject.Find("PayCallback").GetComponent<AdPayCallback>());
    }

    [Fact]
    public void FullScreenAdNowOrAfterTheDelay()
    {
        Assert.Contains("ad sdk: full-screen ad 3", Run(() => game.AndroidFullAd("3"), 0));
        // One frame is too few for the delayed ad; the empty run below adds a second frame, 0.2 s
        // after the call, where the ad is expected.
        Assert.DoesNotContain("full-screen ad 4", Run(() => game.ShowFullScreenAd("4"), 0.1f));
        Assert.Contains("ad sdk: full-screen ad 4", Run(() => { }, 0.1f));
        Assert.Contains("ad sdk: full-screen ad 12", Run(AdVedioCallBack.Instance.showDelayOver, 0.2f));
    }

    [Fact]
    public void FullScreenAdsAreSkippedOnceAdsAreFree()
    {
        string output = Run(() => { game.SetAdFree(); game.AndroidFullAd("3"); game.ShowFullScreenAd("4"); }, 0.2f);
        int adsFree = PlayerPrefs.GetInt("IS_ADS_FREE", 0);
        // Set back to 0 so that the next test's expected full-screen ad 11 is not skipped.
        PlayerPrefs.SetInt("IS_ADS_FREE", 0);

        Assert.Equal(1, adsFree);
        Assert.DoesNotContain("full-screen ad", output);
    }

    [Fact]
    public void PauseAdAfterFiveSecondsWithoutATouchAndCancelledByStop()
    {
        AdVedioCallBack callBack = AdVedioCallBack.Instance;
        game.HiddenVideoIcon();
        // Timeline: 4 s pass with no touch and no ad. A touch then comes, and at 8 s from the
        // start there is still no ad, so the touch restarted the count. 1.2 s later, 5.2 s after
        // the touch, ad 11 is expected.
        Assert.DoesNotContain("full-screen ad 11", Run(callBack.stratPauseTimer, 4));
        Assert.DoesNotContain("full-screen ad 11", Run(() => Host.Touch(700, 700), 4));
        Assert.Contains("ad sdk: full-screen ad 11", Run(() => { }, 1.2f));
        // Stopping right after starting must keep the ad away for 6 s, longer than the 5 s wait.
        Assert.DoesNotContain("full-screen ad 11", Run(() => { callBack.stratPauseTimer(); callBack.stopPauseTimer(); }, 6));
    }

    [Fact]
    public void RewardedVideoRunsTheActionOnceOnResultOneOnly()
    {
        int rewards = 0;
        // SetCallback may follow ShowVideoAd because the ad SDK's "1" answer waits in Host's queue
        // until this run's frame, which then calls handleResult("1") on the AdVedioCallBack
        // object.
        string output = Run(() => { game.ShowVideoAd("7"); AdVedioCallBack.Instance.SetCallback(() => rewards++); });
        // A second "1" with no new SetCallback must not pay again: the callback is expected to run
        // once per SetCallback.
        AdVedioCallBack.Instance.handleResult("1");
        Assert.Contains("ad sdk: video ad 7", output);
        Assert.Equal(1, rewards);

        AdVedioCallBack.Instance.SetCallback(() => rewards++);
        AdVedioCallBack.Instance.handleResult("0");
        AdVedioCallBack.Instance.handleResult("");
        Assert.Equal(1, rewards);
    }

    [Fact]
    public void TapInsideAnIconPlaysVideoEighteenAndGrantsItsReward()
    {
        void Tap(Action show, string reward, string iconAfter)
        {
            show();
            // Two frames are needed. In the first, Update sees the touch at (100, 100) inside the
            // icon and starts video 18. Its queued "1" arrives in the second frame, where the
            // reward line is printed.
            string output = Run(() => Host.Touch(100, 100), 0.2f);
            Assert.Contains("ad sdk: video ad 18", output);
            Assert.Contains("game: reward money " + reward, output);
            Assert.Equal(iconAfter, game.curIconName);
        }
        Tap(game.showFreeMoneyIcon, "2500, gold 0, tickets 0, event tickets 0", "");
        Tap(game.showVictoryRewardIcon, "0, gold 5, tickets 0, event tickets 0", "");
        Tap(game.showFailRewardIcon, "4000, gold 0, tickets 0, event tickets 0", "");
        // Unlike the three rewards before it, the ticket event reward is expected to leave its
        // icon name set.
        Tap(game.showTicketEventIcon, "0, gold 0, tickets 0, event tickets 1", "ticketIcon");
        Assert.Contains("ad sdk: video icon doublereward_icon in slot 14", Run(game.ShowVideoIcon, 0));
    }

    [Fact]
    public void TapOutsideAnIconGivesNothing()
    {
        game.showFreeMoneyIcon();
        Assert.DoesNotContain("video ad", Run(() => Host.Touch(700, 700), 0.2f));
        Assert.Equal("freeMoneyIcon", game.curIconName);
    }

    [Fact]
    public void ReadyRewardPopupFromThreeMinutesAtMostOnceInTwo()
    {
        game.show3MinRewardPopup();
        Assert.NotEqual("readyRewardPopup", game.curIconName);
        // Waits until the clock reads 181 s; from 40.3 s, for example, that is 140.7 s, or 1407
        // frames. The call above, made before this point, must show nothing.
        Run(() => { }, 181 - Time.realtimeSinceStartup);
        game.show3MinRewardPopup();
        Assert.Equal("readyRewardPopup", game.curIconName);
        Run(() => Host.Touch(700, 700));
        Assert.Equal("", game.curIconName);
        // The popup appeared at 181.0 s and the touch run added 0.1 s, so the next call comes
        // 119.1 s later and is refused. After the 1 s below, the call comes 120.1 s later and is
        // allowed.
        Run(() => { }, 119);
        game.show3MinRewardPopup();
        Assert.Equal("", game.curIconName);

        Run(() => { }, 1);
        string output = Run(() => { game.show3MinRewardPopup(); Host.Touch(100, 100); }, 0.2f);
        Assert.Contains("ad sdk: video ad 18", output);
        Assert.Contains("game: reward money 0, gold 0, tickets 0, event tickets 0, 2 x Recovery Health, 2 x Slow motion", output);
        Assert.Equal("", game.curIconName);
    }

    [Fact]
    public void GiftIconForTheStoredCountHiddenWhenOwned()
    {
        string[] icons = { "gift0", "gift1", "gift2" };
        PlayerPrefs.SetInt("ADS_COUNT_gift", 1);
        // With ADS_COUNT_gift at 1, the expected icon is icons[1], gift1.
        Assert.Contains("ad sdk: video icon gift1 in slot 19", Run(() => game.showGiftVideoIcon("gift", icons, false, 1, 2, 3, 4, true), 0));
        Assert.Equal("gift", game.curIconName);

        // With the bool set, the stored count is expected to become 3, the length of icons, and no
        // icon stays current.
        game.showGiftVideoIcon("gift", icons, true, 1, 2, 3, 4, true);
        Assert.Equal(3, PlayerPrefs.GetInt("ADS_COUNT_gift", 0));
        Assert.Equal("", game.curIconName);
    }

    [Fact]
    public void TheIconBeforeTheStoreComesBackAfterIt()
    {
        foreach (Action show in new Action[] { game.showFreeMoneyIcon, game.showFailRewardIcon })
        {
            show();
            string icon = game.curIconName;
            game.setBeforeOpenIcon();
            game.HiddenVideoIcon();
            game.showIconAfterCloseStore();
            Assert.Equal(icon, game.curIconName);
        }
    }

    [Fact]
    public void RewardCardsReachTheGamesCanvas()
    {
        // The arguments map in order to money, gold, tickets, event tickets, then the counts of
        // LoadCartas' two cards: 5 Recovery Health and 6 Slow motion.
        Assert.Contains("game: reward money 1, gold 2, tickets 3, event tickets 4, 5 x Recovery Health, 6 x Slow motion", Run(() => game.giveRewardCards(1, 2, 3, 4, 5, 6), 0));
        Assert.Equal("Slow motion", game.getCardRewardByName("Slow motion").name);
        Assert.Null(game.getCardRewardByName("Fire ball"));
    }

    [Fact]
    public void PurchaseRunsTheCallbackOnceWithPayStrOnlyWhenPaid()
    {
        List<string> bought = new List<string>();
        // Unpaid: the answer is "0,3,gems" and the callback set here must not run, so it is still
        // set for the paid charge below, which adds "gems".
        Assert.Contains("pay sdk: charge 3 gems: not paid", Run(() => { AdPayCallback.Instance.SetCallback(bought.Add); game.Pay(3, "gems"); }));
        Assert.Empty(bought);

        // Reset in finally so that later tests find the store unpaid even when this one fails.
        PayAlloyOff.paid = true;
        try
        {
            Run(() => game.Pay(3, "gems"));
            Run(() => game.Pay(3, "gems"));
            // Pay with no pay string is expected to hand the callback an empty string, the second
            // entry below.
            Run(() => { AdPayCallback.Instance.SetCallback(bought.Add); game.Pay(4); });
        }
        finally
        {
            PayAlloyOff.paid = false;
        }
        AdPayCallback.Instance.SetCallback(bought.Add);
        // Called directly with an empty answer, which must not count as paid.
        AdPayCallback.Instance.handleResult("");
        Assert.Equal(new[] { "gems", "" }, bought);
    }

    [Fact]
    public void BannerIsShownAndClosed()
    {
        Assert.Contains("ad sdk: banner at bottom", Run(() => game.ShowBanner("bottom"), 0));
        Assert.Contains("ad sdk: banner closed", Run(game.CloseBanner, 0));
    }

    [Fact]
    public void ExitDialogAndTheGamesYesNoDialog()
    {
        Assert.Contains("ad sdk: exit dialog: Are you sure exit game?", Run(game.ExitGame, 0));
        string pressed = "";
        game.showYesNoDialog("Quit", "Leave now?", "Yes", "No", () => pressed += "yes", () => pressed += "no");
        AppExitManager.Instance.ModalDialog.PressYes();
        Assert.Equal("yes", pressed);
        AppExitManager.Instance.ModalDialog.PressNo();
        Assert.Equal("yesno", pressed);
    }

    [Fact]
    public void ShareToastsAndTheRewardDialogReachTheAdSdk()
    {
        string output = Run(() => { game.FbShare(); game.ShowToast("saved"); game.Toast("offline"); game.ShowVideoRewardDlg(30); }, 0);
        Assert.Contains("ad sdk: share to Facebook", output);
        Assert.Contains("ad sdk: toast: saved", output);
        Assert.Contains("ad sdk: alert dialog: offline", output);
        // ShowToast reaches the SDK's toast and Toast its alert dialog, and the reward dialog's
        // text carries the gold amount.
        Assert.Contains("ad sdk: alert dialog: Congratulations! Get a double rewards, Gold: 30", output);
    }

    [Fact]
    public void HelpersLogHideNamedChildrenAndGiveValuesBack()
    {
        GameObject root = new GameObject("root"), shown = new GameObject("shown"), hidden = new GameObject("hidden");
        shown.transform.SetParent(root.transform);
        hidden.transform.SetParent(root.transform);
        string output = Run(() => { game.HideChildeByName(root, new[] { "hidden" }); game.LogGOsChildsName(root); game.LogComponetsName(root); }, 0);

        Assert.True(root.activeSelf && shown.activeSelf);
        Assert.False(hidden.activeSelf);
        // The list starts with root itself, then its children in the order they were parented.
        Assert.Contains("+++ GameObject root has childs as follow: \nroot\nshown\nhidden", output);
        Assert.Contains("+++ GameObject root has components as follow: \nUnityEngine.Transform", output);
        Assert.Equal("text", game.dealText("text"));
        long now = (long)(DateTime.Now - new DateTime(1970, 1, 1)).TotalSeconds;
        // Expected value: whole seconds since the epoch, measured on the local DateTime.Now, with
        // 1 s of slack for the tick between the two reads.
        Assert.InRange(game.getFakeServerTime(), now - 1, now + 1);
    }
}
