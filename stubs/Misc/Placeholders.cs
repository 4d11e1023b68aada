// Stand-ins for BraleTia.Unity.Utils.LogOutput (an in-house log helper, nothing to set up here) and
// Mesh Baker's DigitalOpus.MB.Core namespace (imported by the game, nothing used).
namespace BraleTia.Unity.Utils
{
    public static class LogOutput
    {
        /// <summary>Logs already go to the console; nothing to redirect.</summary>
        public static void Initialize()
        {
        }
    }
}

namespace DigitalOpus.MB.Core
{
    /// <summary>Placeholder: the game imports this namespace and uses nothing from it.</summary>
    internal static class MeshBakerPlaceholder
    {
    }
}
