/*
 * Serializable record of which ad campaign, on which platform, attributed a player and when.
 */
using System;

namespace PlayFab.PlayStreamModels
{
    [Serializable]
    public class AdCampaignAttribution
    {
        public string Platform { get; set; }
        public string CampaignId { get; set; }
        public DateTime AttributedAt { get; set; }
    }
}
