/*
 * Builds an IHttpClientFactory from its own service collection. With a logger, it chains a handler
 * that logs each request before it is sent and again with the numeric status once the answer
 * arrives. Every call builds a new provider, so factories from separate calls do not share handler
 * pools.
 */
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Framework;
using Microsoft.Extensions.DependencyInjection;
using ZenleZa.Fram.Framework.Extensions;

namespace ZenleZa.Fram.Framework.Utils
{
    public static class HttpClientUtils
    {
        /// <summary>
        /// Factory of pooled HTTP clients. With a logger, every client writes each request and the
        /// status code of its answer to it.
        /// </summary>
        public static IHttpClientFactory DefaultFactory(IFramLogger logger)
        {
            var services = new ServiceCollection();
            services.AddHttpClient();
            if (logger != null)
            {
                // Defaults apply to every client the factory creates, named or not. The lambda
                // gives each handler pipeline its own LoggingHandler.
                services.ConfigureHttpClientDefaults(b => b.AddHttpMessageHandler(() => new LoggingHandler(logger)));
            }

            return services.BuildServiceProvider().GetRequiredService<IHttpClientFactory>();
        }

        private class LoggingHandler : DelegatingHandler
        {
            private readonly IFramLogger logger;

            public LoggingHandler(IFramLogger logger)
            {
                this.logger = logger;
            }

            protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
            {
                logger.WriteLogDebug($"{request.Method} {request.RequestUri}");
                var response = await base.SendAsync(request, cancellationToken);
                // If base.SendAsync throws, this line never runs and only the first log line
                // appears. A Not Found answer is logged as 404.
                logger.WriteLogDebug($"{request.Method} {request.RequestUri}: {(int)response.StatusCode}");
                return response;
            }
        }
    }
}
