/*
 * Wraps another hardware info provider and keeps each part's result in a dictionary. Each part is
 * asked of the inner provider at most once per instance, and ShouldInitCache reports true until
 * the first part has been cached.
 */
using System;
using System.Collections.Generic;

namespace ObdaRa.Shared.License.Authorization.Activation {
    internal class HardwareInfoProvCache : HardwareInfoProv {
        private readonly HardwareInfoProv hwInfoProv;
        private readonly Dictionary<HardwarePart, HardwareInfoList> hardwareInfo;

        public HardwareInfoProvCache(HardwareInfoProv prov) {
            hwInfoProv = prov;
            this.hardwareInfo = new Dictionary<HardwarePart, HardwareInfoList>(Enum.GetValues(typeof(HardwarePart)).Length);
        }

        public override bool ShouldInitCache() {
            lock (hardwareInfo) {
                return hardwareInfo.Count == 0;
            }
        }

        protected override HardwareInfoList OnGetHardwareInfo(HardwarePart part) {
            lock (hardwareInfo) {
                HardwareInfoList? partInfo;
                // The inner lookup runs while the lock is held, so concurrent first requests for
                // one part query it once. If it throws, nothing is stored and the next call tries
                // again.
                if (!hardwareInfo.TryGetValue(part, out partInfo)) {
                    partInfo = hwInfoProv.GetHardwareInfo(part);
                    hardwareInfo[part] = partInfo;
                }
                return partInfo;
            }
        }
    }
}
