/*
 * Exercises the KSeF number helpers and lazy or resettable cached fields, whose derived copies
 * share the source's construction and reset. It also covers query-string parsing and building, C#
 * scripts run and checked against a globals object, and small date, string, collection and
 * XML-serialization helpers.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml.Serialization;
using Xunit;
using ZenleZa.Fram.Framework.Extensions;
using ZenleZa.Fram.Framework.Utils;
using ZenleZa.Fram.Framework.Utils.Scripting;
using ZenleZa.Fram.Framework.Utils.Xml;

namespace ZenleZa.Fram.Framework.Tests
{
    public class UtilsTests
    {
        /// <summary>
        /// Scripts see this object's public members as bare names, so "Context" in the script text
        /// resolves to this list.
        /// </summary>
        public class ScriptContext
        {
            public List<string> Context = new List<string>();
        }

        [Fact]
        public void AGeneratedKSeFNumberParsesBackToToday()
        {
            // Dashes are dropped from the tax number, and the number's date part is today, so
            // parsing it back gives DateTime.Today.
            var number = KSeFUtils.GenerateKSeFNumber("526-000-12-46");

            Assert.StartsWith("5260001246-", number);
            Assert.Equal(DateTime.Today, KSeFUtils.TryParseDateFromKSeFNumber(number));
        }

        [Fact]
        public void KSeFNumbersOutsideThePatternGiveNullAndAnImpossibleDateThrows()
        {
            Assert.Equal(new DateTime(2024, 2, 29), KSeFUtils.TryParseDateFromKSeFNumber("5265877635-20240229-0123456789AB-CD"));
            // The 12-character segment may also be split 6-6, but lowercase letters or a leading
            // run of zeros fail to match and give null.
            Assert.Equal(new DateTime(2024, 2, 29), KSeFUtils.TryParseDateFromKSeFNumber("5265877635-20240229-012345-6789AB-CD"));
            Assert.Null(KSeFUtils.TryParseDateFromKSeFNumber("5265877635-20240229-0123456789ab-CD"));
            Assert.Null(KSeFUtils.TryParseDateFromKSeFNumber("0005877635-20240229-0123456789AB-CD"));
            // Month 13 matches the pattern, so the impossible date reaches DateTime construction
            // and throws instead of giving null.
            Assert.Throws<ArgumentOutOfRangeException>(() => KSeFUtils.TryParseDateFromKSeFNumber("5265877635-20241329-0123456789AB-CD"));
        }

        [Fact]
        public void LazyFieldConstructsOnceAndAppliesTransformsLazily()
        {
            string cache = null;
            var constructed = 0;
            var field = LazyField.Create(() => cache, () => { constructed++; cache = "wartość"; });
            var length = field.Apply(s => s.Length.ToString());

            // Apply constructs nothing, so the derived value stays null until EnsuredValue builds
            // the source once; "wartość" then gives length 7.
            Assert.Null(length.Value);
            Assert.Equal("7", length.EnsuredValue);
            Assert.Equal("wartość", field.EnsuredValue);
            Assert.Equal(1, constructed);
            // EnsureValue throws when construction still leaves the getter returning null.
            Assert.Throws<InvalidOperationException>(() => LazyField.Create<string>(() => null, () => { }).EnsureValue());
            Assert.Equal("stały", LazyField.FromValue("stały").EnsuredValue);
        }

        [Fact]
        public void OptionalLazyFieldResetsAndADerivedResetCascades()
        {
            string cache = "wartość";
            var field = OptionalLazyField.Create(() => cache, () => cache = "nowa", () => cache = null);
            var upper = field.Apply(s => s.ToUpper());

            Assert.Equal("WARTOŚĆ", upper.Value);
            // Resetting the derived field resets its source and clears the cache; the next
            // EnsuredValue rebuilds "nowa" and maps it to "NOWA".
            upper.Reset();
            Assert.False(field.HasValue);
            field.Reset();
            Assert.Equal("NOWA", upper.EnsuredValue);
            // Reset throws if the getter still returns a value afterwards, and a field made from a
            // fixed value cannot be reset at all.
            Assert.Throws<InvalidOperationException>(() => OptionalLazyField.Create(() => "x", () => { }, () => { }).Reset());
            Assert.Throws<NotImplementedException>(() => OptionalLazyField.FromValue("x").Reset());
        }

        [Fact]
        public void QueryStringsParseAndBuild()
        {
            // The leading "?" is skipped, "c" and "d=1=2" are dropped for not having exactly one
            // "=", "%20" decodes to a space, and "a=2" overwrites "a=1".
            var query = WebUtils.ParseQueryString("?a=1&b=x%20y&c&d=1=2&a=2");

            Assert.Equal(new Dictionary<string, string> { { "a", "2" }, { "b", "x y" } }, query);
            // Spaces encode as "+" and "&" as "%26"; a null dictionary gives an empty string.
            Assert.Equal("q=a+b%26c&n=1", WebUtils.BuildQueryString(new Dictionary<string, string> { { "q", "a b&c" }, { "n", "1" } }));
            Assert.Equal("", WebUtils.BuildQueryString(null));
        }

        [Fact]
        public void ScriptsRunWithTheirContextAndChecksReportErrors()
        {
            var context = new ScriptContext();
            new FramScripting().ExecuteScript("Context.Add(new List<int> { 1, 2 }.Sum().ToString());", context).Wait();
            Assert.Equal(new[] { "3" }, context.Context);

            var scripting = new FramScripting();
            Assert.Equal("", scripting.CheckScript("Context.Clear();", context).Errors);
            // Without a globals object "Context" is unknown, so the check reports CS0103 instead
            // of throwing.
            Assert.Contains("CS0103", scripting.CheckScript("Context.Clear();", null).Errors);
            Assert.Contains("error", scripting.CheckScript("int x = ;", context).Errors);
        }

        [Fact]
        public void ExtensionsFormatDatesStringsAndCollections()
        {
            // 7545 * 1000 ticks is 754.5 ms, so the timestamp shows .754, cut rather than rounded,
            // and WithoutMiliseconds drops it entirely.
            var date = new DateTime(2023, 2, 22, 13, 45, 30, DateTimeKind.Local).AddTicks(7545 * 1000);
            Assert.Equal(new DateTime(2023, 2, 22, 13, 45, 30, DateTimeKind.Local), date.WithoutMiliseconds());
            Assert.Equal("2023-02-22 13:45:30.754", date.GetTimestampOriginal());
            Assert.Equal(date.WithoutMiliseconds(), date.GetTimestampLocal());

            Assert.Equal("a b", new[] { "a", "b" }.AggregateStrings());
            // Dictionary entries join as key=values separated by ", ", and an empty array gives
            // "l=".
            Assert.Equal("k=a b, l=", new Dictionary<string, string[]> { { "k", new[] { "a", "b" } }, { "l", new string[0] } }.AggregateStrings());

            var chunks = new List<int>();
            // Five items in chunks of two give sizes 2, 2 and 1.
            new[] { 1, 2, 3, 4, 5 }.ForEachChunk(2, chunk => chunks.Add(chunk.Count()));
            Assert.Equal(new[] { 2, 2, 1 }, chunks);
            var items = new List<string>();
            new[] { "x" }.ForEach(items.Add);
            Assert.Equal(new[] { "x" }, items);

            // Only the first inner exception's message is returned.
            Assert.Equal("wewnętrzny", new AggregateException(new Exception("wewnętrzny"), new Exception("drugi")).GetRealMessage());
        }

        [Fact]
        public void XmlHelpersWriteUtf8AndCloneParams()
        {
            var path = Path.GetTempFileName();
            Serialization.WriteSerializedObjectToFile("<a>ż</a>", path);
            // The file begins with the UTF-8 byte-order mark, followed by the string's first
            // character.
            Assert.Equal(new byte[] { 0xEF, 0xBB, 0xBF, (byte)'<' }, File.ReadAllBytes(path).Take(4));

            // Default yields a fresh instance, so changing this copy leaves a later Default read
            // with IndentXml true.
            var copy = SerializeParams.Default;
            copy.Overrides = new XmlAttributeOverrides();
            copy.IndentXml = false;
            var clone = (SerializeParams)copy.Clone();

            // Clone is shallow: Overrides stays the same reference, while the flag settings carry
            // over.
            Assert.Same(copy.Overrides, clone.Overrides);
            Assert.False(clone.IndentXml);
            Assert.True(clone.RemoveEmptyNodes);
            Assert.True(SerializeParams.Default.IndentXml);
            Assert.Equal(Encoding.UTF8, DeserializeParams.Default.Encoding);
        }
    }
}
