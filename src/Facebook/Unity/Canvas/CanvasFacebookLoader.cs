namespace Facebook.Unity.Canvas
{
    using Facebook.Unity.Canvas;

    internal class CanvasFacebookLoader : FB.CompiledFacebookLoader
    {
        protected override FacebookGameObject FBGameObject
        {
            get
            {
                // Same lazy setup as the mobile loaders: the component is added if absent and gets
                // its CanvasFacebook once.
                var instance = ComponentFactory.GetComponent<CanvasFacebookGameObject>(ComponentFactory.IfNotExist.AddNew);

                if (instance.Facebook == null)
                {
                    instance.Facebook = new CanvasFacebook();
                }

                return instance;
            }
        }
    }
}
