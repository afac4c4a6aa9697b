/*
 * Checks how log lines are built from LogFields and how ExceptionGuard runs an action, logs it and
 * copies the error code and text into a progress holder. Depending on its options, the guard then
 * rethrows, returns default or wraps the exception. The Mapper double lets each test decide
 * whether an exception counts as mapped and which details it carries. It returns 77 both as the
 * INS error and as the code of the wrapped COMException.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Runtime.InteropServices;
using Xunit;
using ZenleZa.Fram.Framework.Extensions;
using ZenleZa.Fram.Framework.Logging;
using ZenleZa.Fram.Framework.Utils;

namespace ZenleZa.Fram.Framework.Tests
{
    public class LoggingTests
    {
        private class Mapper : IExceptionToInsErrorMapper
        {
            public bool Mapped;
            public string Details;
            public bool IsMapped(Exception e) => Mapped;
            public int GetInsError(Exception e) => 77;
            public string GetExceptionMessage(Exception e) => e.Message;
            public string GetReadableDetails(Exception e) => Details;
            public COMException WrapAsCOMException(Exception e) => new COMException(e.Message, 77);
        }

        [Fact]
        public void FieldsAndLoggerExtensionsWriteOneLine()
        {
            var logger = new TestLogger();
            // The AggregateException is unwrapped, so error_message carries the inner message,
            // appended after the caller's fields in insertion order.
            logger.WriteLogException(new AggregateException(new InvalidOperationException("wewnętrzny")), "Zapis", LogFields.Add("a", "1").Add("b", "2"));
            logger.WriteLogWarning("Uwaga");

            Assert.Equal(new[] { "fllError: Zapis - a=1, b=2, error_message=wewnętrzny", "fllWarning: Uwaga" }, logger.Lines);
            Assert.Equal("", LogFields.Empty().Aggregated);
            // Field names must be unique; adding the same key twice throws instead of overwriting.
            Assert.Throws<ArgumentException>(() => LogFields.Add("a", "1").Add("a", "2"));
        }

        [Fact]
        public void GuardClearsTheProgressGivesItTheErrorAndRethrows()
        {
            var logger = new TestLogger();
            // Starting with a stale code and text proves the guard overwrites both rather than
            // keeping them.
            var progress = new TestProgress { ErrorCode = 5, Error = "stary" };
            var guard = new ExceptionGuard(logger, "Operacja", LogFields.Add("id", "3"));

            var thrown = Assert.Throws<InvalidOperationException>(() => guard.ExecuteAndLogException(() => throw new InvalidOperationException("błąd"), progress));

            Assert.Equal("błąd", thrown.Message);
            Assert.Equal(thrown.HResult, progress.ErrorCode);
            Assert.Equal("błąd", progress.Error);
            // One info line is written on entry and one error line on failure, and both carry the
            // guard's fields.
            Assert.Equal(new[] { "fllInfo: Operacja - id=3", "fllError: Operacja - id=3, error_message=błąd" }, logger.Lines);
        }

        [Fact]
        public void AWin32HResultGivesTheSystemMessageThroughAProgressSource()
        {
            var source = new TestProgressSource();
            var result = new ExceptionGuard(null, "Plik", null).NoRethrow()
                .ExecuteAndLogException<string>(() => throw new FileNotFoundException("brak"), source);

            Assert.Null(result);
            // FileNotFoundException carries the HRESULT built from Win32 error 2, so the error
            // text becomes the system message for that code instead of "brak".
            Assert.Equal(unchecked((int)0x80070002), source.Inner.ErrorCode);
            Assert.Equal(new Win32Exception(2).Message, source.Inner.Error);

            // With no inner progress the guard still runs, and without NoRethrow it rethrows the
            // original exception.
            source.Inner = null;
            Assert.Throws<FileNotFoundException>(() => new ExceptionGuard(null, "Plik", null).ExecuteAndLogException(() => throw new FileNotFoundException("brak"), source));
            // An HRESULT outside the Win32 facility has no system message, so the result is empty.
            Assert.Equal("", FramErrors.FormatMessage(unchecked((int)0x80131500)));
        }

        [Fact]
        public void TheMapperGivesTheCodeAndDetailsOrLeavesTheErrorCleared()
        {
            var progress = new TestProgress();
            var mapper = new Mapper { Details = "szczegóły" };
            var guard = new ExceptionGuard(null, "Operacja", null).WithExceptionMapper(mapper).NoRethrow();

            guard.ExecuteAndLogException(() => throw new InvalidOperationException("błąd"), progress);
            Assert.Equal(77, progress.ErrorCode);
            Assert.Equal("szczegóły", progress.Error);

            // Reusing the same progress shows that the earlier "szczegóły" is cleared when a
            // mapped exception supplies no details.
            mapper.Details = null;
            mapper.Mapped = true;
            guard.ExecuteAndLogException(() => throw new InvalidOperationException("błąd"), progress);
            Assert.Equal("", progress.Error);
        }

        [Fact]
        public void WithoutAProgressHolderHResultMessagesPassUnloggedAndOthersAreWrapped()
        {
            var logger = new TestLogger();
            var guard = new ExceptionGuard(logger, "Operacja", null).WithExceptionMapper(new Mapper()).WrapAsCOMException();

            // A message containing "HRESULT" passes through unwrapped; this call leaves one log
            // line, and the wrapped call below adds exactly one more.
            Assert.Throws<InvalidOperationException>(() => guard.ExecuteAndLogException(() => throw new InvalidOperationException("HRESULT 0x1")));
            Assert.Single(logger.Lines);

            var wrapped = Assert.Throws<COMException>(() => guard.ExecuteAndLogException(() => throw new InvalidOperationException("błąd")));
            Assert.Equal(77, wrapped.ErrorCode);
            Assert.Equal(2, logger.Lines.Count);
        }
    }
}
