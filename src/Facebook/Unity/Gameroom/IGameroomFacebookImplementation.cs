/*
 * Joins the Gameroom API with its result handler and adds pipe response polling, looked up by
 * callback id.
 */
namespace Facebook.Unity.Gameroom
{
    using Facebook.Unity;

    internal interface IGameroomFacebookImplementation :
        IGameroomFacebook, IGameroomFacebookResultHandler
    {
        bool HaveReceivedPipeResponse();
        string GetPipeResponse(string callbackId);
    }
}
