using UnityEngine;
using Facebook.Unity.Canvas;
using Facebook.Unity;
using Facebook.Unity.Mobile.IOS;
namespace Facebook.Unity.Mobile.IOS
{
    internal class IOSFacebookGameObject : MobileFacebookGameObject
    {
        
    }
}

namespace Facebook.Unity.Mobile.IOS
{
    internal class IOSFacebookLoader : FB.CompiledFacebookLoader
    {
        protected override FacebookGameObject FBGameObject
        {
           
            get
            {
                // Reuses the existing component or adds one. The platform object is created only
                // on first access, so later reads keep the same instance.
                var instance = ComponentFactory.GetComponent<IOSFacebookGameObject>(ComponentFactory.IfNotExist.AddNew);

                if (instance.Facebook == null)
                {
                    instance.Facebook = new IOSFacebook();
                }

                return instance;
            }
        }
    }
}
