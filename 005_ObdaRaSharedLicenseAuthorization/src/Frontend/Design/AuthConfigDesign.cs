/*
 * Design-time trial settings: a 30-day trial extended by 30 days, and two sample feature names
 * for any payload.
 */
using System;
using System.Collections.Generic;
using ObdaRa.Shared.License.Authorization.Contract;

namespace ObdaRa.Shared.License.Authorization.Frontend.Design
{
    internal class AuthConfigDesign : IAuthConfig
    {
        public AuthConfigDesign()
        {
            TrialDays = 30;
            ExtendedTrialDays = 30;
            InterpretPayloadFeatures = payload => new[] { "Feature A", "Feature B" };
        }

        public int TrialDays { get; set; }
        public int ExtendedTrialDays { get; set; }
        public uint TrialPayload { get; set; }
        public Func<uint, IEnumerable<string>> InterpretPayloadFeatures { get; set; }
    }
}
