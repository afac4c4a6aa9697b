/*
 * Runs a delegate while logging and translating its failure. Construction logs the description at
 * info level, and the fluent calls choose whether to rethrow, whether to wrap and which mapper to
 * use; they must come before ExecuteAndLogException to take effect. ExecuteAndLogException clears
 * any earlier error on the progress holder and runs the action. On failure it copies the error
 * code and text onto that holder, logs the exception with the guard's fields, then rethrows the
 * original or wrapped exception.
 */
using System;
using System.Runtime.ExceptionServices;
using Framework;
using ZenleZa.Fram.Framework.COM;
using ZenleZa.Fram.Framework.Extensions;
using ZenleZa.Fram.Framework.Utils;

namespace ZenleZa.Fram.Framework.Logging
{
    public class ExceptionGuard
    {
        private readonly string description;
        private readonly IFramLogger logger;
        private readonly ILogFields fields;
        /// <summary>
        /// Optional, and every use is null-conditional. Without a mapper, the raw HResult and
        /// message are used and no wrapping happens.
        /// </summary>
        private IExceptionToInsErrorMapper exceptionMapper;

        private bool rethrowException = true;
        private bool wrapAsCOMException;


        public ExceptionGuard(IFramLogger logger, string description, ILogFields fields)
        {
            this.logger = logger;
            this.description = description;
            this.fields = fields;
            logger?.WriteLogInfo(description, fields);
        }

        public ExceptionGuard NoRethrow()
        {
            rethrowException = false;
            return this;
        }

        public ExceptionGuard WrapAsCOMException(bool wrap = true)
        {
            wrapAsCOMException = wrap;
            return this;
        }

        public ExceptionGuard WithExceptionMapper(IExceptionToInsErrorMapper exceptionMapper)
        {
            this.exceptionMapper = exceptionMapper;
            return this;
        }

        /// <summary>
        /// progressHolder may be an IFramTaskProgress, or an IFramTaskProgressSource whose Progress
        /// is wrapped in a COMObject. Anything else, including null, leaves progress untouched.
        /// </summary>
        public void ExecuteAndLogException(Action action, object progressHolder = null)
        {
            try
            {
                PrepareProgress(progressHolder);

                action.Invoke();
            }
            catch (Exception e)
            {
                var exception = PrepareException(e, progressHolder);
                
                if (rethrowException)
                {
                    // Rethrows while keeping the original stack trace; the mapper's wrapped
                    // exception is thrown instead when wrapping applies. With NoRethrow the
                    // exception ends here after logging.
                    ExceptionDispatchInfo.Capture(exception).Throw();
                }
            }
        }

        public T ExecuteAndLogException<T>(Func<T> action, object progressHolder = null)
        {
            try
            {
                PrepareProgress(progressHolder);

                return action.Invoke();
            }
            catch (Exception e)
            {
                var exception = PrepareException(e, progressHolder);
                if (rethrowException)
                {
                    ExceptionDispatchInfo.Capture(exception).Throw();
                }
            }

            // Reached only when the action threw and NoRethrow was set, so callers then get
            // default(T), for example null or 0.
            return default(T);
        }

        private void PrepareProgress(object progressHolder)
        {
            switch (progressHolder)
            {
                case IFramTaskProgress progress:
                    progress.ClearProgressError();
                    break;
                case IFramTaskProgressSource source:
                    using (var progressObject = new COMObject<IFramTaskProgress>(source.Progress))
                    {
                        var p = progressObject.Object;
                        if (p == null)
                        {
                            return;
                        }

                        p.ClearProgressError();
                    }
                    break;
            }
        }

        private Exception PrepareException(Exception e, object progressHolder)
        {
            switch (progressHolder)
            {
                case IFramTaskProgress progress:
                    SetExceptionDetails(progress, e);
                    break;
                case IFramTaskProgressSource source:
                    // A null Progress has nothing to receive the details.
                    using (var progressObject = new COMObject<IFramTaskProgress>(source.Progress))
                    {
                        if (progressObject.Object != null)
                        {
                            SetExceptionDetails(progressObject.Object, e);
                        }
                    }
                    break;
                default:
                    // Without a progress holder, an exception whose message mentions HRESULT or
                    // "Klasa niezarejestrowana" is returned untouched: it is neither logged nor
                    // wrapped.
                    if (e.Message.Contains("HRESULT") || e.Message.Contains("Klasa niezarejestrowana"))
                    {
                        return e;
                    }
                    break;
            }

            logger?.WriteLogException(e, description, fields);

            return WrapException(e);
        }

        private void SetExceptionDetails(IFramTaskProgress progress, Exception e)
        {
            // Error text is chosen in order: first the FramErrors text for the HResult, then the
            // mapper's readable details, then the plain message. The plain message is skipped when
            // the mapper reports the exception as mapped, leaving Error as it was.
            progress.ErrorCode = exceptionMapper?.GetInsError(e) ?? e.HResult;

            var readableHResult = FramErrors.FormatMessage(e.HResult);
            if (!string.IsNullOrEmpty(readableHResult))
            {
                progress.Error = readableHResult;
                return;
            }

            var readableDetails = exceptionMapper?.GetReadableDetails(e);
            if (!string.IsNullOrEmpty(readableDetails))
            {
                progress.Error = readableDetails;
                return;
            }
            
            if (exceptionMapper?.IsMapped(e) != true)
            {
                progress.Error = e.GetRealMessage();
            }
        }

        private Exception WrapException(Exception e)
        {
            if (!wrapAsCOMException)
            {
                return e;
            }
            
            // Wraps only when WrapAsCOMException was enabled, a mapper is set and the mapper
            // returns a non-null exception; otherwise the original is returned.
            return exceptionMapper?.WrapAsCOMException(e) ?? e;
        }
    }
}
