/*
 * Adds Gameroom premium payment and license checks to the Facebook API, each reporting through a
 * callback.
 */
namespace Facebook.Unity.Gameroom
{
    using Facebook.Unity;

    internal interface IGameroomFacebook : IPayFacebook, IFacebook
    {
        void PayPremium(FacebookDelegate<IPayResult> callback);
        void HasLicense(FacebookDelegate<IHasLicenseResult> callback);
    }
}
