// Stand-in for the Facebook SDK: the platform objects and the interfaces that the game's Facebook loader files name.
namespace Facebook.Unity
{
    public interface IFacebook { }
    public interface IPayFacebook { }
    public interface IFacebookCallbackHandler { }
    public interface IFacebookResultHandler { }
    public interface IPayResult { }
    public interface IHasLicenseResult { }
    public delegate void FacebookDelegate<T>(T result);
    public class ResultContainer { }
}

namespace Facebook.Unity.Gameroom
{
    public interface IGameroomFacebookResultHandler : IFacebookResultHandler { }
}

namespace Facebook.Unity.Mobile
{
    public abstract class MobileFacebookGameObject : FacebookGameObject { }
}

namespace Facebook.Unity.Mobile.Android
{
    public class AndroidFacebook : IFacebook { }
}

namespace Facebook.Unity.Mobile.IOS
{
    public class IOSFacebook : IFacebook { }
}

namespace Facebook.Unity.Canvas
{
    public class CanvasFacebook : IFacebook { }
    public class CanvasFacebookGameObject : FacebookGameObject { }
}
