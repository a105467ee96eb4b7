using System;
using System.Collections.Generic;
using System.Linq;
using ObdaRa.Shared.License.Authorization.Contract;

namespace ObdaRa.Shared.License.Authorization.Config {
    /// <summary>
    /// The host's trial settings. No trial days means no trial; without an interpreter a payload
    /// names no features.
    /// </summary>
    internal class AuthConfig : IAuthConfig {
        private Func<uint, IEnumerable<string>> interpretPayloadFeatures = EmptyPayloadFeatureInterpreter;

        public static IEnumerable<string> EmptyPayloadFeatureInterpreter(uint payload) {
            return Enumerable.Empty<string>();
        }

        public int TrialDays { get; set; }

        public int ExtendedTrialDays { get; set; }

        public uint TrialPayload { get; set; }

        public Func<uint, IEnumerable<string>> InterpretPayloadFeatures {
            get { return interpretPayloadFeatures; }
            set { interpretPayloadFeatures = value ?? EmptyPayloadFeatureInterpreter; }
        }
    }
}
