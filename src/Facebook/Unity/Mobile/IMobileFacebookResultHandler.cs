/*
 * Handles the same three mobile completions at the result level, where each method takes a
 * ResultContainer instead of a string message.
 */
namespace Facebook.Unity.Mobile
{
    using Facebook.Unity;

    internal interface IMobileFacebookResultHandler : IFacebookResultHandler
    {
        void OnAppInviteComplete(ResultContainer resultContainer);

        void OnFetchDeferredAppLinkComplete(ResultContainer resultContainer);

        void OnRefreshCurrentAccessTokenComplete(ResultContainer resultContainer);
    }
}
