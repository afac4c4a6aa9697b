/*
 * Adds four read-only boolean flags and loading, saving and per-flag setting to IFeatureFlags.
 */
using Framework;

namespace ZenleZa.Fram.Framework.FeatureFlags
{
    public interface IFeatureFlagsEx : IFeatureFlags
    {
        bool KSeFSrodowiskoTestowe { get; }

        bool KSeFSrodowiskoDemo { get; }

        bool KSeFTokenWParametrach { get; }

        bool OmijajPortalDokumentow { get; }

        void Load();

        void Save();

        /// <summary>
        /// The only writer in this interface, since the named properties are get-only.
        /// </summary>
        void SetFlag(FeatureFlag featureFlag, bool val);

        string FeatureFlagFile();
    }
}
