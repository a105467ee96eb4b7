/*
 * Each call maps one hardware part to a single WMI query, copies the non-empty values of one
 * property into a fresh list, and keeps no state between calls.
 */
using System;
using System.IO;
using System.Management;

namespace ObdaRa.Shared.License.Authorization.Activation {
    /// <summary>
    /// Reads the hardware identifiers through WMI. A part that cannot be read (no WMI, no such
    /// property, no system drive) gives an empty list.
    /// </summary>
    internal class HardwareInfoProvWmi : HardwareInfoProv {
        /// <summary>
        /// For a part the switch does not name, the list comes back empty.
        /// </summary>
        protected override HardwareInfoList OnGetHardwareInfo(HardwarePart part) {
            var result = new HardwareInfoList();
            try {
                switch (part) {
                    case HardwarePart.Processor:
                        Query("SELECT ProcessorId FROM Win32_Processor", "ProcessorId", result);
                        break;
                    case HardwarePart.BaseBoard:
                        Query("SELECT SerialNumber FROM Win32_BaseBoard", "SerialNumber", result);
                        break;
                    case HardwarePart.SystemVolume:
                        // A system directory of C:\Windows\system32 gives the root C:\, trimmed to
                        // C:, the form that Win32_LogicalDisk uses for DeviceID.
                        string drive = Path.GetPathRoot(Environment.SystemDirectory).TrimEnd('\\');
                        Query(string.Format("SELECT VolumeSerialNumber FROM Win32_LogicalDisk WHERE DeviceID='{0}'", drive), "VolumeSerialNumber", result);
                        break;
                }
            }
            catch (Exception ex) when (!Utils.ExceptionHelpers.IsFatalException(ex)) {
                // Values already gathered are dropped, so a query that fails halfway gives an
                // empty list, never a partial one; fatal exceptions still propagate.
                result.Clear();
            }
            return result;
        }

        private static void Query(string query, string propertyName, HardwareInfoList result) {
            using (var searcher = new ManagementObjectSearcher(query)) {
                foreach (ManagementBaseObject entry in searcher.Get()) {
                    object value = entry[propertyName];
                    // A part with several instances, such as two processors, can give several
                    // entries; null or blank values add none.
                    string text = (value != null) ? value.ToString().Trim() : null;
                    if (!string.IsNullOrEmpty(text)) {
                        result.Add(text);
                    }
                }
            }
        }
    }
}
