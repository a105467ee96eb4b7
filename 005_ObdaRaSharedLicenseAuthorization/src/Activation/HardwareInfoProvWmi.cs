using System;
using System.IO;
using System.Management;

namespace ObdaRa.Shared.License.Authorization.Activation {
    /// <summary>
    /// Reads the hardware identifiers through WMI. A part that cannot be read (no WMI, no such
    /// property) gives an empty list.
    /// </summary>
    internal class HardwareInfoProvWmi : HardwareInfoProv {
        protected override HardwareInfoList OnGetHardwareInfo(HardwarePart part) {
            switch (part) {
                case HardwarePart.Processor:
                    return Query("SELECT ProcessorId FROM Win32_Processor", "ProcessorId");
                case HardwarePart.BaseBoard:
                    return Query("SELECT SerialNumber FROM Win32_BaseBoard", "SerialNumber");
                case HardwarePart.SystemVolume:
                    string drive = Path.GetPathRoot(Environment.SystemDirectory).TrimEnd('\\');
                    return Query(string.Format("SELECT VolumeSerialNumber FROM Win32_LogicalDisk WHERE DeviceID='{0}'", drive), "VolumeSerialNumber");
            }
            return new HardwareInfoList();
        }

        private static HardwareInfoList Query(string query, string propertyName) {
            var result = new HardwareInfoList();
            try {
                using (var searcher = new ManagementObjectSearcher(query)) {
                    foreach (ManagementBaseObject entry in searcher.Get()) {
                        object value = entry[propertyName];
                        string text = (value != null) ? value.ToString().Trim() : null;
                        if (!string.IsNullOrEmpty(text)) {
                            result.Add(text);
                        }
                    }
                }
            }
            catch (Exception ex) when (!Utils.ExceptionHelpers.IsFatalException(ex)) {
                result.Clear();
            }
            return result;
        }
    }
}
