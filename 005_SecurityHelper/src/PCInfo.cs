using System.Text;
using System.Management;

namespace SecurityHelper {
    /// <summary>
    /// The machine identity is only the processor ID, so machines that report the same ID are
    /// treated as the same machine.
    /// </summary>
    class PCInfo {
        /// <summary>
        /// To get the system information to be identified
        /// </summary>
        /// <returns></returns>
        public static string GetSystemInformation() {
            StringBuilder systemInfo = new StringBuilder();

            systemInfo.Append(GetHardwareId("Win32_Processor", "ProcessorId"));

            return systemInfo.ToString();
        }

        /// <summary>
        /// Get the hardware id in the computer
        /// </summary>
        /// <param name="wmiClass">The class of WMI</param>
        /// <param name="wmiProperty">The property of class above</param>
        /// <returns></returns>
        private static string GetHardwareId(string wmiClass, string wmiProperty) {
            // Stays empty when no instance has the property, and callers treat empty as failure.
            string id = "";

            ManagementClass mc = new ManagementClass(wmiClass);
            ManagementObjectCollection moc = mc.GetInstances();
            // On machines with several processors, the first one with a non-null value is used.
            foreach (ManagementObject mo in moc) {
                if (mo[wmiProperty] != null) {
                    id = mo[wmiProperty].ToString();
                    break;
                }
            }

            return id;
        }
    }
}
