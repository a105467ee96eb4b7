/*
 * Reports which paid features the current license unlocks by testing flag bits against a mask read
 * from AuthManager.Default. LicFeatures supplies that mask, and IsSharePointAvailable and
 * LicenseFeatures test it through the same helper. InterpretLicenseFeatures applies that helper to
 * any payload passed in. The package and module descriptions always return an empty string.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObdaRa.Shared.License.Authorization;

namespace ObdaRa.Coach.Frame
{
    /// <summary>
    /// CoachFeatures controls the COACH features that can be enabled based
    /// on the type of product purchased.
    /// </summary>
    internal class CoachFeatures
    {
        /// <summary>
        /// Don't allow constructor
        /// </summary>
        private CoachFeatures() { }

        /// <summary>
        /// Features for the license feature pack.
        /// </summary>
        private static uint LicFeatures
        {
            get
            {
                // Under Ini authorization the mask is zero, so every feature check returns false.
                if (AuthManager.Default.CurrentAuthMethod == AuthMethod.Ini)
                {
                    return 0;
                }
                else
                {
                    return AuthManager.Default.Payload;
                }
            }
        }

        public static bool IsSharePointAvailable
        {
            get { return GetSharePointAvailable(LicFeatures); }
        }

        private static bool GetSharePointAvailable(uint licFeatures)
        {
            // A feature counts as available only when all of its bits are set. For example, a
            // payload of 0x00001003 gives true and 0x00000FFF gives false.
            return (licFeatures & (uint)Features.SharePoint) == (uint)Features.SharePoint;
        }

        /// <summary>
        /// Provide an undecorated description of the currently licensed Coach packages.
        /// </summary>
        public static string LicensePackage
        {
            get { return string.Empty; } // We are no longer licensing based on package types, so what we have installed doesn't matter.
        }

        /// <summary>
        /// Provide an undecorated description of the currently licensed Coach modules.
        /// </summary>
        public static string LicenseModule
        {
            get { return string.Empty; } // We are no longer licensing based on modules
        }

        /// <summary>
        /// Provide an undecorated description of the currently licensed Coach features.
        /// </summary>
        public static string LicenseFeatures
        {
            get
            {
                string str = string.Empty;

                if (IsSharePointAvailable)
                {
                    // The separator goes in only after an earlier entry, so a single feature gives
                    // "SharePoint" with no leading comma.
                    if (str.Length > 0)
                        str += ", ";
                    str += "SharePoint";
                }

                return str;
            }
        }

        /// <summary>
        /// Lazily yields the name of each feature whose bits are set in the given payload, and
        /// yields nothing for a payload of 0.
        /// </summary>
        public static IEnumerable<string> InterpretLicenseFeatures(uint payload)
        {
            if (GetSharePointAvailable(payload))
            {
                yield return "SharePoint";
            }

            yield break;
        }

        /// <summary>
        /// The Features that may be licensed
        /// </summary>
        [Flags]
        private enum Features : int
        {
            SharePoint  = 0x00001000,

            /// <summary>
            /// Demo has no bits set, and Full combines every licensable flag, which here is only
            /// SharePoint.
            /// </summary>
            Demo        = 0,
            Full        = Features.SharePoint
        }
    }
}
