using System;

namespace PlayFab.PlayStreamModels
{
    /// <summary>
    /// Account linking information from LinkAccount requests
    /// </summary>
    [Serializable]
    public class PlayerLinkedAccount
    {
        /// <summary>
        /// Login provider platform
        /// </summary>
        public LoginIdentityProvider? Platform { get; set; }

        /// <summary>
        /// Account unique platform identifier
        /// </summary>
        public string PlatformUserId { get; set; }

        /// <summary>
        /// Account username
        /// </summary>
        public string Username { get; set; }

        /// <summary>
        /// Account email
        /// </summary>
        public string Email { get; set; }
    }
}
