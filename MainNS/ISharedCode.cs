/*
 * Declares the device services that shared code reaches through App.SharedCode: alerts and
 * confirmations, the system browser, closing the app, biometric checks, key-value and keychain
 * storage, the forgotten-login page, and handing cookies to the in-app web view.
 */
using System;
using System.Net;
using System.Threading.Tasks;

namespace MainNS
{
    /// <summary>The phone's services, implemented by the platform head and handed in through DependencyService.</summary>
    public interface ISharedCode
    {
        void openBrowser(string url);
        void AlertShow(string title, string message, string button = "OK", Action done = null);
        void AlertConfirm(string title, string message, string yes, string no, Action yesAction, Action noAction);
        void closeApplication();
        bool touchIDAvailable();
        bool isFaceIdSupported();
        /// <summary>
        /// The outcome arrives through the callback rather than as a return value.
        /// </summary>
        void touchID(Action<bool> done);
        T NativeGet<T>(string key);
        void NativeSet<T>(string key, T value);
        string KeyChainGet(string key);
        void KeyChainSet(string key, string value);
        Task forgotLogin(string apiurl);
        void setWebViewCookies(CookieContainer cookies, string url);
    }
}
