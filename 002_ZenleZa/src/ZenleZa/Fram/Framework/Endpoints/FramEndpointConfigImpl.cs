/*
 * Keeps one endpoint's chosen environment type and resolves its URL by looking that type up in the
 * defaults map supplied at construction. Setting EndpointType pushes the same value to each config
 * registered through AddDependency, so a parent switches its dependents in one step.
 */
using System.Collections.Generic;
using Framework;

namespace ZenleZa.Fram.Framework.Endpoints
{
    public class FramEndpointConfigImpl : IFramEndpointConfig
    {
        private readonly List<IFramEndpointConfig> dependentEndpoints = new List<IFramEndpointConfig>();
        
        private FramEndpointType _endpointType;
        private readonly Dictionary<FramEndpointType, string> defaults;

        public FramEndpointConfigImpl(FramEndpoint endpoint, Dictionary<FramEndpointType, string> defaults)
        {
            Endpoint = endpoint;
            this.defaults = defaults;
        }

        public FramEndpoint Endpoint { get; private set; }

        public FramEndpointType EndpointType
        {
            get => _endpointType;
            set
            {
                _endpointType = value;
                // Each dependent receives the new type through its own setter, which reaches that
                // dependent's own dependents in turn. The only dependent skipped is one for the
                // same endpoint as this config.
                dependentEndpoints.ForEach(e =>
                {
                    if (e.Endpoint == Endpoint)
                    {
                        return;
                    }

                    e.EndpointType = value;
                });
            }
        }

        public string Url
        {
            get
            {
                // Throws KeyNotFoundException when the defaults map has no entry for the current
                // type.
                return defaults[EndpointType];
            }
        }

        public void AddDependency(IFramEndpointConfig endpointConfig)
        {
            if (endpointConfig == null)
            {
                return;
            }

            dependentEndpoints.Add(endpointConfig);
        }

        public override string ToString()
        {
            return Url;
        }
    }
}
