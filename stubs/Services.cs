// Stand-ins for the sharing sign-in (not rebuilt: login always succeeds, a composed post is logged),
// the rate-this-app dialog, and the water surface's component.
using System;

namespace TwitterKit.Unity
{
    using UnityEngine;

    public class TwitterSession { }

    public class ApiError
    {
        public string message;
    }

    public static class Twitter
    {
        static int posts;

        public static void Init() { }

        public static void LogIn(Action<TwitterSession> successCallback, Action<ApiError> failureCallback)
        {
            successCallback(new TwitterSession());
        }

        public static void Compose(TwitterSession session, string imageUri, string text, string[] hashtags,
            Action<string> successCallback, Action<ApiError> failureCallback, Action cancelCallback)
        {
            Debug.Log("compose: " + text + string.Join(" ", hashtags) + " [" + imageUri + "]");
            successCallback("post-" + ++posts);
        }
    }
}

namespace PaperPlaneTools
{
    using UnityEngine;

    /// <summary>The rate-this-app dialog: its conditions hold until it has been shown once.</summary>
    public class RateBox
    {
        public static RateBox Instance { get; } = new RateBox();

        public bool CheckConditionsAreMet() { return PlayerPrefs.GetInt("RateBoxShown", 0) == 0; }

        public void Show()
        {
            Debug.Log("rate box shown");
            PlayerPrefs.SetInt("RateBoxShown", 1);
        }
    }
}

namespace UnityStandardAssets.Water
{
    /// <summary>The water surface's component; nothing to do without a renderer.</summary>
    public class WaterBasic : UnityEngine.MonoBehaviour { }
}
