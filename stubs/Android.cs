// Stand-in for the Android side, reached through AndroidJavaClass by the Java class names: the
// player activity, the ad SDK and the pay SDK. Each call prints one line of what a player would see.
using System;
using UnityEngine;

namespace com.unity3d.player
{
    public class UnityPlayer
    {
        /// <summary>
        /// Unity's player sets currentActivity to the running Activity; this stub holds a fresh
        /// plain object.
        /// </summary>
        public static UnityPlayerActivity currentActivity = new UnityPlayerActivity();

        // Queues the message for the next frame, as a device does.
        public static void UnitySendMessage(string objectName, string methodName, string message)
        {
            Host.messages.Enqueue(new[] { objectName, methodName, message });
        }
    }

    public class UnityPlayerActivity
    {
        /// <summary>
        /// Android's getWindow gives the activity's Window; this stub prints a line and gives a
        /// bare object.
        /// </summary>
        public object getWindow()
        {
            Console.WriteLine("activity: window read");
            return new object();
        }
    }
}

namespace com.offsagree
{
    public class OffAgreeAhead
    {
        static string handleName;
        static float[] icon;

        public static void init(object activity) => Console.WriteLine("ad sdk: init");

        public static void setHandleName(object activity, string name)
        {
            handleName = name;
            Console.WriteLine("ad sdk: answers go to " + name);
        }

        public static void shareFb(object activity) => Console.WriteLine("ad sdk: share to Facebook");

        public static void showFullAd(object activity, string type) => Console.WriteLine("ad sdk: full-screen ad " + type);

        // The video is watched to its end.
        public static void showVideo(object activity, string type)
        {
            Console.WriteLine("ad sdk: video ad " + type);
            com.unity3d.player.UnityPlayer.UnitySendMessage(handleName, "handleResult", "1");
        }

        public static void showBanner(object activity, string position) => Console.WriteLine("ad sdk: banner at " + position);

        public static void closeBanner(object activity) => Console.WriteLine("ad sdk: banner closed");

        public static void showExitDialog(object activity, string text) => Console.WriteLine("ad sdk: exit dialog: " + text);

        public static void toast(string text) => Console.WriteLine("ad sdk: toast: " + text);

        public static void showAlertDialog(string text) => Console.WriteLine("ad sdk: alert dialog: " + text);

        public static void showVideoIcon(string imgName, string position, int x, int y, int w, int h, bool animation)
        {
            icon = new float[] { x, y, x + w, y + h };
            Console.WriteLine("ad sdk: video icon " + imgName + " in slot " + position + " at " + x + ".." + (x + w) + ", " + y + ".." + (y + h));
        }

        public static void hiddenVideoIcon()
        {
            icon = null;
            Console.WriteLine("ad sdk: video icon hidden");
        }

        public static bool checkVideoIconClick(float x, float y)
        {
            bool inside = icon != null && x >= icon[0] && x <= icon[2] && y >= icon[1] && y <= icon[3];
            Console.WriteLine("ad sdk: tap at " + x + ", " + y + (inside ? " on" : " off") + " the icon");
            return inside;
        }
    }
}

namespace sdecom.sdecohioff
{
    public class PayAlloyOff
    {
        // The store answers unpaid; only a test's own call sets this.
        public static bool paid;
        static string handleName;

        public static void onCreate(object activity) => Console.WriteLine("pay sdk: created");

        public static void setHandleName(string name)
        {
            handleName = name;
            Console.WriteLine("pay sdk: answers go to " + name);
        }

        public static void doCharge(int payid) => doCharge(payid, "");

        public static void doCharge(int payid, string payStr)
        {
            Console.WriteLine("pay sdk: charge " + payid + " " + payStr + (paid ? ": paid" : ": not paid"));
            com.unity3d.player.UnityPlayer.UnitySendMessage(handleName, "handleResult", (paid ? "1," : "0,") + payid + "," + payStr);
        }
    }
}
