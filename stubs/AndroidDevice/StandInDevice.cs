// Stand-in for the Android device behind the game's Java calls (not a rebuild of any SDK): the activity's
// proxy with its ad objects (video, interstitial, banner, native ad), analytics and local pushes, and
// UnityPlayer.UnitySendMessage, by which the device answers a GameObject by name on the next frame; a
// fullscreen ad takes the focus from the game while it shows.
// On when STANDIN_PLATFORM=Android, or when a test calls Plug. Written for this project.
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine.Internal;

namespace UnityEngine
{
    public sealed class StandInDevice : AndroidJavaDevice
    {
        // Every call, as "object.member(args)", e.g. "video.show()".
        public readonly List<string> Calls = new List<string>();

        // Whether the ad network has an ad to give: a load answers READY, or FAIL without one.
        public bool VideoFill = true;
        public bool InterstitialFill = true;

        // The native ads the network serves (JSON with title, description, image); one by default.
        public readonly List<string> NativeAds = new List<string>();

        // Apps installed on the device (isPackageExists).
        public readonly List<string> Packages = new List<string>();

        // Scheduled local pushes by id; the banner on screen, if any.
        public readonly Dictionary<int, Push> Pushes = new Dictionary<int, Push>();
        public bool BannerShown { get; private set; }
        public int BannerPosition { get; private set; }

        private readonly Queue<Action> _messages = new Queue<Action>();
        private bool _videoLoaded;
        private bool _interstitialLoaded;
        private int _nativeIndex;

        public class Push
        {
            public int Id;
            public long Delay;
            public long Repeat;
            public string Title;
            public string Message;
        }

        public static bool SettingOn => Environment.GetEnvironmentVariable("STANDIN_PLATFORM") == "Android";

        public static StandInDevice Current => AndroidJavaObject.Device as StandInDevice;

        public StandInDevice()
        {
            var image = Path.Combine(Application.temporaryCachePath, "standin-native-ad.png");
            File.WriteAllBytes(image, new Texture2D(4, 2).EncodeToPNG());
            NativeAds.Add("{\"title\":\"Raft+\",\"description\":\"Sail on\",\"image\":\"file://" + image + "\"}");
        }

        // The game runs on this device from now on.
        public static StandInDevice Plug()
        {
            var device = new StandInDevice();
            AndroidJavaObject.Device = device;
            Application.platform = RuntimePlatform.Android;
            return device;
        }

        // UnityPlayer.UnitySendMessage: the method of that name on the active GameObject of that name,
        // with the message as its argument, called on the next frame.
        public void UnitySendMessage(string gameObject, string method, string message)
        {
            _messages.Enqueue(() =>
            {
                var target = GameObject.Find(gameObject);
                if (target == null)
                {
                    Debug.Log("SendMessage: object " + gameObject + " not found!");
                    return;
                }
                foreach (var behaviour in target.GetComponents<MonoBehaviour>())
                {
                    Messages.SendByName(behaviour, method, message);
                }
            });
        }

        // A tap on a local push, or on a Firebase push with its extra, as the device hands it to the game.
        public void TapPush(int id) => UnitySendMessage("PushListener", "PUSHED_LOCAL", id.ToString());

        public void TapFirebasePush(string extra) => UnitySendMessage("PushListener", "PUSHED_FIREBASE", extra);

        internal static void Deliver()
        {
            var device = Current;
            while (device != null && device._messages.Count > 0)
            {
                device._messages.Dequeue()();
            }
        }

        public override object Handle(AndroidJavaObject target, AndroidJavaCall kind, string member, Type returnType, object[] args)
        {
            Calls.Add(target.ClassName + "." + member + "(" + string.Join(",", args) + ")");
            if (kind == AndroidJavaCall.Construct)
            {
                return null;
            }
            switch (target.ClassName + "." + member)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity":
                    return Wrap("activity");
                case "activity.proxy":
                    return Wrap("proxy");
                case "proxy.init":
                case "analytics.Send":
                case "analytics.Conversion":
                case "nativeAd.sendClick":
                case "nativeAd.sendImpression":
                    return null;
                case "proxy.GetAnalytics":
                    return Wrap("analytics");
                case "proxy.GetPush":
                    return Wrap("push");
                case "proxy.initVideo":
                    Load("video");
                    return Wrap("video");
                case "proxy.GetVideo":
                    return Wrap("video");
                case "proxy.initInterstitial":
                    Load("interstitial");
                    return Wrap("interstitial");
                case "proxy.GetInterstitial":
                    return Wrap("interstitial");
                case "proxy.initBanner":
                case "proxy.GetBanner":
                    return Wrap("banner");
                case "proxy.nativeAd":
                    return Wrap("nativeAd");
                case "proxy.isFSReady":
                    return _interstitialLoaded;
                case "video.load":
                case "interstitial.load":
                    Load(target.ClassName);
                    return null;
                case "video.show":
                    if (_videoLoaded)
                    {
                        _videoLoaded = false;
                        _messages.Enqueue(() => StandIn.Focus(false));
                        UnitySendMessage("ADSDK", "VIDEO", "REWARD");
                        UnitySendMessage("ADSDK", "VIDEO", "SHOWED");
                        _messages.Enqueue(() => StandIn.Focus(true));
                    }
                    return null;
                case "interstitial.show":
                    if (_interstitialLoaded)
                    {
                        _interstitialLoaded = false;
                        _messages.Enqueue(() => StandIn.Focus(false));
                        UnitySendMessage("ADSDK", "INTERSTITIAL", "SHOWED");
                        _messages.Enqueue(() => StandIn.Focus(true));
                    }
                    return null;
                case "banner.show":
                    BannerShown = true;
                    BannerPosition = Convert.ToInt32(args[0]);
                    return null;
                case "banner.hide":
                case "banner.destroy":
                    BannerShown = false;
                    return null;
                case "banner.getBannerHeightPX":
                    return BannerShown ? Screen.height / 10 : 0;
                case "nativeAd.isInitialized":
                    return true;
                case "nativeAd.getTotalCount":
                    return NativeAds.Count;
                case "nativeAd.getCurrentIndex":
                    return _nativeIndex;
                case "nativeAd.getCurrentJSON":
                    // The current ad, then the next; empty once all were given, until loadMore.
                    return _nativeIndex < NativeAds.Count ? NativeAds[_nativeIndex++] : "";
                case "nativeAd.loadMore":
                case "nativeAd.clean":
                    _nativeIndex = 0;
                    return null;
                case "nativeAd.isPackageExists":
                    return args.Length > 0 && Packages.Contains((string) args[0]);
                case "push.StartPush":
                    Pushes[(int) args[0]] = new Push {Id = (int) args[0], Delay = (long) args[1], Title = (string) args[2], Message = (string) args[3]};
                    return null;
                case "push.StartRepeatPush":
                    Pushes[(int) args[0]] = new Push {Id = (int) args[0], Delay = (long) args[1], Repeat = (long) args[2], Title = (string) args[3], Message = (string) args[4]};
                    return null;
                case "push.StopPush":
                    Pushes.Remove((int) args[0]);
                    return null;
            }
            throw Missing(target, member);
        }

        private void Load(string ad)
        {
            var fill = ad == "video" ? VideoFill : InterstitialFill;
            if (ad == "video")
            {
                _videoLoaded = fill;
            }
            else
            {
                _interstitialLoaded = fill;
            }
            UnitySendMessage("ADSDK", ad == "video" ? "VIDEO" : "INTERSTITIAL", fill ? "READY" : "FAIL");
        }
    }
}
