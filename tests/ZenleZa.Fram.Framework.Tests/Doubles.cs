/*
 * Test doubles for the host's COM callbacks. TestLogger keeps each line as "level: message".
 * TestProgress appends every status it is given to Statuses. TestProgressSource always returns the
 * same Inner instance, so tests can read what the code under test reported.
 */
using System.Collections.Generic;
using Framework;

namespace ZenleZa.Fram.Framework.Tests
{
    /// <summary>
    /// The host's logger, as the tests need it: every line kept.
    /// </summary>
    public class TestLogger : IFramLogger
    {
        public readonly List<string> Lines = new List<string>();

        public void WriteLog(FramLogLevel level, string message)
        {
            // Locking the list lets writers on several threads add lines without losing entries.
            lock (Lines)
                Lines.Add(level + ": " + message);
        }
    }

    /// <summary>
    /// The host's task progress.
    /// </summary>
    public class TestProgress : IFramTaskProgress
    {
        public int ErrorCode { get; set; }
        public string Error { get; set; }
        public readonly List<string> Statuses = new List<string>();
        /// <summary>
        /// Each assignment is appended in order rather than overwriting, so tests see every status
        /// reported.
        /// </summary>
        public string Status { set => Statuses.Add(value); }
        public bool IsCancelRequested { get; set; }
    }

    public class TestProgressSource : IFramTaskProgressSource
    {
        public TestProgress Inner = new TestProgress();
        public IFramTaskProgress Progress => Inner;
    }
}
