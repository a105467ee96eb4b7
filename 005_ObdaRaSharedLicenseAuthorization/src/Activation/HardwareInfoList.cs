using System.Collections.Generic;

namespace ObdaRa.Shared.License.Authorization.Activation {
    /// <summary>
    /// The identifiers found for one hardware part; empty when the part could not be read.
    /// </summary>
    internal class HardwareInfoList : List<string> {
    }
}
