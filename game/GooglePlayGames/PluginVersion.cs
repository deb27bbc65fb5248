/*
 * Holds compile-time version constants for the Play Games plugin.
 */
namespace GooglePlayGames
{
    public class PluginVersion
    {
        /// <summary>
        /// The integer form of the version; because it is a const, its value is copied into callers
        /// when they compile.
        /// </summary>
        public const int VersionInt = 2306;
        // The version as displayed to the user.
        public const string VersionString = "0.9.02";

        // This is the minimum version of Google Play Services that is required for this version of
        // the plugin.
        public const long MinGmsCoreVersionCode = 4452000;
    }
}
