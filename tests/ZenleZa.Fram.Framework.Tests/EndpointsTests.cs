/*
 * Checks how FramEndpointsImpl sets each endpoint's environment type from embedded defaults plus a
 * text file of "Name: type" lines, and how Save and Load round-trip that file. LoadFile writes the
 * given content to a temporary file and passes its path to LoadDefaults. An All line sets every
 * endpoint, and named lines override it. Dependent endpoints follow their parent. Unknown or
 * malformed lines are skipped.
 */
using System.IO;
using Framework;
using Xunit;
using ZenleZa.Fram.Framework.Endpoints;

namespace ZenleZa.Fram.Framework.Tests
{
    public class EndpointsTests
    {
        private static FramEndpointsImpl LoadFile(string content)
        {
            var path = Path.GetTempFileName();
            File.WriteAllText(path, content);
            var endpoints = new FramEndpointsImpl();
            endpoints.LoadDefaults(path);
            return endpoints;
        }

        [Fact]
        public void DefaultsComeFromTheEmbeddedResourceAndAFileOverridesThem()
        {
            // A line starting with # is ignored. All sets test everywhere, and the KSeF line then
            // overrides it with dev.
            var endpoints = LoadFile("# komentarz\nAll: test\nKSeF: dev\n");

            Assert.True(endpoints.ClientAccount.IsTest());
            Assert.True(endpoints.KSeF.IsDev());
            Assert.Equal("http://localhost:5080/KSeF/", endpoints.KSeF.Url);
            Assert.Equal("https://gusconnector.test.vendor.example/", endpoints.GetConfig(FramEndpoint.feGusConnector).Url);
        }

        [Fact]
        public void DependenciesFollowTheirParentAndLaterLinesWin()
        {
            // ClientAccountBase follows ClientAccount to dev. Storage set to crashtest reads as
            // test. JpkConnectorStatus keeps the stage type from All.
            var endpoints = LoadFile("All: stage\nClientAccount: dev\nStorage: crashtest\n");

            Assert.True(endpoints.ClientAccountBase.IsDev());
            Assert.True(endpoints.Storage.IsTest());
            Assert.True(endpoints.JpkConnectorStatus.IsStage());
        }

        [Fact]
        public void AFileWithoutAnAllLineResetsAllToProdAndBadLinesAreSkipped()
        {
            // The first load leaves All at test. The second file has no All line, so every
            // endpoint returns to prod. Its lines, in order, have an unknown name, an unknown
            // type, an extra colon and no colon.
            LoadFile("All: test\n");
            var endpoints = LoadFile("Nieznany: dev\nKSeF: nieznany\nKSeF: dev: test\nSMS dev\n");

            Assert.True(endpoints.KSeF.IsProd());
            Assert.True(endpoints.SMS.IsProd());
            Assert.Equal("https://ksef.vendor.example/", endpoints.KSeF.Url);
        }

        [Fact]
        public void SaveWritesOnlyWhatDiffersFromAllAndLoadReadsItBack()
        {
            var endpoints = LoadFile("All: test\nKSeF2: dev\nStorage: dev\n");
            // Save writes to FramEndpointsImpl.EndpointsFile, not to the temporary path that was
            // loaded. Each saved line is preceded by a comment line naming the service.
            endpoints.Save();
            var saved = File.ReadAllText(FramEndpointsImpl.EndpointsFile);

            Assert.Contains("# Wszystkie usługi\nAll: Test\n", saved);
            Assert.Contains("# KSeF 2.0\nKSeF2: Dev\n", saved);
            Assert.DoesNotContain("Storage", saved);
            Assert.DoesNotContain("KSeF: ", saved);

            // Load reads EndpointsFile back and overwrites the change made in memory.
            endpoints.KSeF2.EndpointType = FramEndpointType.fetProd;
            endpoints.Load();
            Assert.True(endpoints.KSeF2.IsDev());
            Assert.True(endpoints.KSeF.IsTest());
        }

        [Fact]
        public void AllOnOneTypeSavesTheHeaderAndOneLine()
        {
            var endpoints = LoadFile("All: prod\n");
            endpoints.Save();

            // The exact layout: a header line, a blank line, the All section with its comment, and
            // a trailing blank line. Type names are written capitalised.
            Assert.Equal("# nazwa endpointa: typ środowiska (prod/stage/dev/test)\n\n# Wszystkie usługi\nAll: Prod\n\n", File.ReadAllText(FramEndpointsImpl.EndpointsFile));
        }
    }
}
