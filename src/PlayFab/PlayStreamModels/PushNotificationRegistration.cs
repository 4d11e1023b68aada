using System;

namespace PlayFab.PlayStreamModels
{
    /// <summary>
    /// This event is fired when the title requests or re-requests push notification registration
    /// </summary>
    [Serializable]
    public class PushNotificationRegistration
    {
        /// <summary>
        /// Platform for push registration
        /// </summary>
        public PushNotificationPlatform? Platform { get; set; }

        /// <summary>
        /// Unique push notification arn endpoint registered with aws sns (Amazon Simple Notification Service)
        /// </summary>
        public string NotificationEndpointARN { get; set; }
    }
}
