/*
 * Adds mobile-only callbacks for app invites, deferred app links and access token refresh, each
 * receiving a string message.
 */
using System;

namespace Facebook.Unity.Mobile
{
    using Facebook.Unity;

    internal interface IMobileFacebookCallbackHandler : IFacebookCallbackHandler
    {
        void OnAppInviteComplete(String message);

        void OnFetchDeferredAppLinkComplete(String message);

        void OnRefreshCurrentAccessTokenComplete(String message);
    }
}
