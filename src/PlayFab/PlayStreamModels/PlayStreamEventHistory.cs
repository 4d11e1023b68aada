using System;

namespace PlayFab.PlayStreamModels
{
    /// <summary>
    /// Nested stream event summary model
    /// </summary>
    [Serializable]
    public class PlayStreamEventHistory
    {
        /// <summary>
        /// parent trigger id, if parent event resulted from a trigger
        /// </summary>
        public string ParentTriggerId { get; set; }

        /// <summary>
        /// parent event id, if parent event resulted from an existing event
        /// </summary>
        public string ParentEventId { get; set; }

        /// <summary>
        /// If true, a stream event containing this summary was fired off as a result of this
        /// event was fired. Use this flag and the event history id to help determine cyclical
        /// stream events.
        /// </summary>
        public bool TriggeredEvents { get; set; }
    }
}
