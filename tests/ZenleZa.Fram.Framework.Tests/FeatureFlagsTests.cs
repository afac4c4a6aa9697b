/*
 * Exercises the feature-flag store through a temporary defaults file. LoadDefaults reads "Name:
 * value" lines, and Save writes each flag under a comment heading to the file named by
 * FeatureFlagFile. Load then brings that saved state back over any changes made in memory.
 */
using System.IO;
using Framework;
using Xunit;
using ZenleZa.Fram.Framework.FeatureFlags;

namespace ZenleZa.Fram.Framework.Tests
{
    public class FeatureFlagsTests
    {
        [Fact]
        public void FlagsAreReadSetSavedAndLoadedBack()
        {
            var path = Path.GetTempFileName();
            // Only a plain 1 turns a flag on here: "2" leaves KSeFSrodowiskoDemo off, the
            // malformed "1: 1" leaves InsNoSecurity off, and the "#" line is skipped.
            File.WriteAllText(path, "# komentarz\nJpkBigFile: 1\nKSeFSrodowiskoDemo: 2\nInsNoSecurity: 1: 1\n");
            var flags = new FeatureFlagsImpl();
            flags.Load();
            flags.LoadDefaults(path);

            Assert.True(flags.GetConfig(FeatureFlag.ffJpkBigFile));
            Assert.False(flags.KSeFSrodowiskoDemo);
            Assert.False(flags.GetConfig(FeatureFlag.ffInsNoSecurity));

            flags.SetFlag(FeatureFlag.ffKSeFSrodowiskoTestowe, true);
            flags.Save();
            Assert.Contains("# Środowisko testowe KSeF\nKSeFSrodowiskoTestowe: 1\n", File.ReadAllText(flags.FeatureFlagFile()));

            flags.SetFlag(FeatureFlag.ffJpkBigFile, false);
            flags.SetFlag(FeatureFlag.ffEArchiwizacjaV2, true);
            // Load discards the two SetFlag calls, so JpkBigFile returns to the saved true and
            // EArchiwizacjaV2 reads back as off.
            flags.Load();
            Assert.True(flags.KSeFSrodowiskoTestowe);
            Assert.True(flags.GetConfig(FeatureFlag.ffJpkBigFile));
            Assert.False(flags.GetConfig(FeatureFlag.ffEArchiwizacjaV2));
        }

        [Fact]
        public void TextThatIsNotANumberLeavesTheFlagAsItWas()
        {
            var path = Path.GetTempFileName();
            // "tak" is not a number, so the true set just before loading must survive.
            File.WriteAllText(path, "OmijajPortalDokumentow: tak\n");
            var flags = new FeatureFlagsImpl();
            flags.SetFlag(FeatureFlag.ffOmijajPortalDokumentow, true);
            flags.LoadDefaults(path);

            Assert.True(flags.OmijajPortalDokumentow);
        }
    }
}
