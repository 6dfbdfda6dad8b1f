// Stand-in for the Facebook SDK: FB.Init adds the platform loader, whose platform object becomes the SDK's; ActivateApp prints a line.
using System;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public static class FB
    {
        static IFacebook facebook;
        static FacebookGameObject platformObject;
        static InitDelegate onInitComplete;

        // False again once the plugin object is gone (a new engine boot).
        public static bool IsInitialized => facebook != null && platformObject != null;

        public static void Init(InitDelegate onInitComplete)
        {
            if (IsInitialized)
            {
                onInitComplete?.Invoke();
                return;
            }
            FB.onInitComplete = onInitComplete;
            // The platform is always Android; the game's loader is internal to it, so it is found by name.
            const string loader = "Facebook.Unity.Mobile.Android.AndroidFacebookLoader";
            Type type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(loader)).FirstOrDefault(t => t != null);
            if (type == null)
                throw new InvalidOperationException("Facebook loader not found: " + loader);
            ComponentFactory.AddComponent(type);
        }

        public static void ActivateApp() => Console.WriteLine("[facebook] app activated" + Via());

        static string Via() => IsInitialized ? " (" + facebook.GetType().Name + ")" : " (not initialised)";

        static void Loaded(FacebookGameObject fbGameObject)
        {
            platformObject = fbGameObject;
            facebook = fbGameObject.Facebook;
            Console.WriteLine("[facebook] initialised with " + facebook.GetType().Name);
            var callback = onInitComplete;
            onInitComplete = null;
            callback?.Invoke();
        }

        // Base of the platform loaders: once started, hands its platform object to FB and goes.
        public abstract class CompiledFacebookLoader : MonoBehaviour
        {
            protected abstract FacebookGameObject FBGameObject { get; }

            public void Start()
            {
                Loaded(FBGameObject);
                Destroy(this);
            }
        }
    }

    public abstract class FacebookGameObject : MonoBehaviour
    {
        public IFacebook Facebook { get; set; }

        public void Awake() => OnAwake();

        protected virtual void OnAwake() { }
    }

    // Adds the SDK's components to one kept object (the loaders ask only for AddNew).
    public static class ComponentFactory
    {
        public enum IfNotExist { AddNew }

        static GameObject host;

        static GameObject Host
        {
            get
            {
                if (host == null)
                {
                    host = new GameObject("UnityFacebookSDKPlugin");
                    UnityEngine.Object.DontDestroyOnLoad(host);
                }
                return host;
            }
        }

        public static T GetComponent<T>(IfNotExist ifNotExist) where T : MonoBehaviour
        {
            T component = Host.GetComponent<T>();
            if (component == null)
                component = Host.AddComponent<T>();
            return component;
        }

        public static Component AddComponent(Type type) => Host.AddComponent(type);
    }

    public static class CodelessIAPAutoLog
    {
        public static void addListenerToIAPButtons(object listenerObject) { }

        public static void handlePurchaseCompleted(object data) { }
    }
}
