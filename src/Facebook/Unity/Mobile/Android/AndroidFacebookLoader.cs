using UnityEngine;
using UnityEngine.SceneManagement;
using Facebook.Unity.Canvas;
using Facebook.Unity;
using Facebook.Unity.Mobile.Android;

namespace Facebook.Unity.Mobile.Android
{
    using Facebook.Unity.Canvas;

    internal class AndroidFacebookGameObject : MobileFacebookGameObject
    {
        protected override void OnAwake()
        {
            // JNI debug logging is on only in debug builds.
            AndroidJNIHelper.debug = Debug.isDebugBuild;
            CodelessIAPAutoLog.addListenerToIAPButtons(this);
        }

        private void OnEnable()
        {
            // Paired with OnDisable so a disabled object gets no scene callbacks and the handler
            // is never subscribed twice.
            SceneManager.sceneLoaded += OnSceneLoaded;
        }

        private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
        {
            // A newly loaded scene can bring new IAP buttons, so listeners are attached again.
            CodelessIAPAutoLog.addListenerToIAPButtons(this);
        }


        private void OnDisable()
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }

        public void onPurchaseCompleteHandler(object data)
        {
            CodelessIAPAutoLog.handlePurchaseCompleted(data);
        }
    }
}

namespace Facebook.Unity.Mobile.Android
{
    internal class AndroidFacebookLoader : FB.CompiledFacebookLoader
    {
        protected override FacebookGameObject FBGameObject
        {
            get
            {
                var instance = ComponentFactory.GetComponent<AndroidFacebookGameObject>(ComponentFactory.IfNotExist.AddNew);

                if (instance.Facebook == null)
                {
                    instance.Facebook = new AndroidFacebook();
                }

                return instance;
            }
        }
    }
}
