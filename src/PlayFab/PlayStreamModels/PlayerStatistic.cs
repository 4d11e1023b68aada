using System;

namespace PlayFab.PlayStreamModels
{
    /// <summary>
    /// Model for Stream event Action.StatisticUpdated
    /// </summary>
    [Serializable]
    public class PlayerStatistic
    {
        /// <summary>
        /// statistic id
        /// </summary>
        public string Id { get; set; }

        /// <summary>
        /// statistic version
        /// </summary>
        public int StatisticVersion { get; set; }

        /// <summary>
        /// current statistic value
        /// </summary>
        public int StatisticValue { get; set; }

        /// <summary>
        /// statistic name
        /// </summary>
        public string Name { get; set; }
    }
}
