/*
 * Keeps a per-device record of whether calibration succeeded, stored in an INI file in the user
 * data folder. Two sections are used: DEVICENOW holds the PID, VID, SID and success flag of the
 * last device handled, and DEVICEEVERFIND holds the same four keys as ';'-separated lists whose
 * entries line up by index, one per device seen. WriteInfo records a calibration result in both
 * sections. GetHaveCalibration looks a device up in DEVICENOW first and then in the lists, and
 * moves DEVICENOW to the queried device as it goes.
 */
using System;
using System.Text;
using System.IO;
using System.Runtime.InteropServices;
using System.Linq;

namespace BrireVex.Utilities
{
    class WriteCalibrationInfo
    {
        private static string CalibrationInfoPath = Path.Combine(PathManager.GetUserDataFolder(), "CalibrationInfo.ini");

        private static string ReadINI(string Key, string Section)
        {
            // Returns "" if the key is missing; IniFile reads the whole value, so the ';' lists are
            // never cut off.
            return new IniFile(CalibrationInfoPath).IniReadValue(Section, Key);
        }

        /// <summary>
        /// Each call builds a new IniFile on the same path, so no IniFile object is kept between
        /// reads and writes.
        /// </summary>
        private static void WriteINI(string Key, string Value, string Section)
        {
            new IniFile(CalibrationInfoPath).IniWriteValue(Section, Key, Value);
        }

        /// <summary>
        /// Writes the four keys of one device record into the given section; for DEVICEEVERFIND the
        /// arguments are whole ';' lists rather than single values.
        /// </summary>
        private static void WriteINIwithSection(string strPID, string strVID, string strSID, string strSuccess, string Section)
        {
            WriteINI("PID", strPID, Section);
            WriteINI("VID", strVID, Section);
            WriteINI("SID", strSID, Section);
            WriteINI("CalibrationSuccess", strSuccess, Section);
        }

        public static void WriteInfo(HWPad.AioGD_GetHWID aioGD_GetHWID, bool bCalibrationSuccess)
        {
            // PID and VID become uppercase hex with no padding, so usPid 10 gives "0xA", while the
            // SID is plain decimal; lookups compare these strings exactly, so both public methods
            // must format the same way.
            string strPID = string.Format("0x{0:X}", aioGD_GetHWID.usPid);
            string strVID = string.Format("0x{0:X}", aioGD_GetHWID.usVid);
            string strSID = aioGD_GetHWID.usSecurityID.ToString() ?? "";

            #region createFile
            // File.Create returns an open FileStream, so it is closed at once to release the
            // handle before any key is written.
            if (File.Exists(CalibrationInfoPath))
            {
                //已存在
            }
            else
            {
                //創建新檔案-程式會找不到檔案才多做此自動創建檔案
                File.Create(CalibrationInfoPath).Close();
            }
            #endregion

            // DEVICENOW is overwritten with this device and result on every call, whatever the
            // lists below hold.
            WriteINIwithSection(strPID, strVID, strSID, bCalibrationSuccess ? "1" : "0", "DEVICENOW");
            
            //Check if it existed 已存在比對
            string ALLPIDs = ReadINI("PID", "DEVICEEVERFIND");
            string ALLVIDs = ReadINI("VID", "DEVICEEVERFIND");
            string ALLSIDs = ReadINI("SID", "DEVICEEVERFIND");
            string ALLSuccess = ReadINI("CalibrationSuccess", "DEVICEEVERFIND");
            // Splitting an empty value gives a one-element array holding "", so with all four keys
            // empty the lengths still agree and the search finds no match, because a formatted PID
            // always starts with "0x".
            string[] ArryPIDs = ALLPIDs.Split(';');
            string[] ArryVIDs = ALLVIDs.Split(';');
            string[] ArrySIDs = ALLSIDs.Split(';');
            string[] ArryRRDs = ALLSuccess.Split(';');

            // The lists are used only when all four have the same entry count, since entry i of
            // each list describes the same device.
            if (ArryRRDs.Length == ArryPIDs.Length  && ArryRRDs.Length == ArryVIDs.Length && ArryRRDs.Length == ArrySIDs.Length)
            {
                //No empty
                for (int i = 0; i < ArryRRDs.Length; i++)
                {
                    if (ArryPIDs[i].Equals(strPID) && ArryVIDs[i].Equals(strVID) && ArrySIDs[i].Equals(strSID))
                    {
                        // For a device already listed, only its flag is replaced and only the
                        // CalibrationSuccess list is rewritten; flags "1;0" with a match at index
                        // 1 and a success become "1;1".
                        ArryRRDs[i] = bCalibrationSuccess ? "1" : "0";
                        WriteINI("CalibrationSuccess", string.Join(";", ArryRRDs), "DEVICEEVERFIND");
                        return;
                    }
                }
                // A new device is appended to each list, with a ';' only when the list was not
                // empty: "0xA" plus "0xB" gives "0xA;0xB", while "" plus "0xB" gives "0xB".
                WriteINIwithSection(
                    ALLPIDs + (ALLPIDs.Equals("") ? "" : ";") + strPID, 
                    ALLVIDs + (ALLVIDs.Equals("") ? "" : ";") + strVID,
                    ALLSIDs + (ALLSIDs.Equals("") ? "" : ";") + strSID,
                    ALLSuccess + (ALLSuccess.Equals("") ? "" : ";") + (bCalibrationSuccess ? "1" : "0"),
                    "DEVICEEVERFIND");
            }
            else
            {
                //Have empty. Bad format.
                WriteINIwithSection(strPID, strVID, strSID, bCalibrationSuccess ? "1" : "0", "DEVICEEVERFIND");
                // DEVICENOW keeps this calibration's result.
                WriteINIwithSection(strPID, strVID, strSID, bCalibrationSuccess ? "1" : "0", "DEVICENOW");
            }
        }

        /// <summary>
        /// Returns true only when a stored flag for this exact PID, VID and SID is "1". After any
        /// call DEVICENOW names this device, so a repeat query for it is answered from DEVICENOW
        /// alone.
        /// </summary>
        public static bool GetHaveCalibration(HWPad.AioGD_GetHWID aioGD_GetHWID)
        {
            string strPID = string.Format("0x{0:X}", aioGD_GetHWID.usPid);
            string strVID = string.Format("0x{0:X}", aioGD_GetHWID.usVid);
            string strSID = aioGD_GetHWID.usSecurityID.ToString() ?? "";

            if (File.Exists(CalibrationInfoPath))
            {
                //已存在
            }
            else
            {
                //創建新檔案
                File.Create(CalibrationInfoPath).Close();
                // A new file gets empty list keys, which later split into one-element arrays of
                // equal length, and the device is recorded as not calibrated.
                WriteINIwithSection("", "", "", "", "DEVICEEVERFIND");
                WriteINIwithSection(strPID, strVID, strSID, "0", "DEVICENOW");
                return false;
            }

            //Check if it is the same device as the last one.
            if (ReadINI("PID", "DEVICENOW").Equals(strPID) && ReadINI("VID", "DEVICENOW").Equals(strVID) &&
                ReadINI("SID", "DEVICENOW").Equals(strSID))
            {
                //Success?
                if (ReadINI("CalibrationSuccess", "DEVICENOW").Equals("1"))
                {
                    return true;
                }
                else
                {
                    return false;
                }
            }
            else
            {
                //Check if it existed 已存在比對
                string ALLPIDs = ReadINI("PID", "DEVICEEVERFIND");
                string ALLVIDs = ReadINI("VID", "DEVICEEVERFIND");
                string ALLSIDs = ReadINI("SID", "DEVICEEVERFIND");
                string ALLSuccess = ReadINI("CalibrationSuccess", "DEVICEEVERFIND");
                string[] ArryPIDs = ALLPIDs.Split(';');
                string[] ArryVIDs = ALLVIDs.Split(';');
                string[] ArrySIDs = ALLSIDs.Split(';');
                string[] ArryRRDs = ALLSuccess.Split(';');

                // Lists that are out of step can't be matched by index, so the else branch clears
                // them and the device counts as not calibrated.
                if (ArryRRDs.Length == ArryPIDs.Length && ArryRRDs.Length == ArryVIDs.Length && ArryRRDs.Length == ArrySIDs.Length)
                {
                    for (int i = 0; i < ArryRRDs.Length; i++)
                    {
                        if (ArryPIDs[i].Equals(strPID) && ArryVIDs[i].Equals(strVID) && ArrySIDs[i].Equals(strSID))
                        {
                            //Success?
                            if (ArryRRDs[i].Equals("1"))
                            {
                                // The found flag is copied into DEVICENOW so the next query for
                                // this device takes the DEVICENOW path.
                                WriteINIwithSection(strPID, strVID, strSID, "1", "DEVICENOW");
                                return true;
                            }
                            else
                            {
                                WriteINIwithSection(strPID, strVID, strSID, "0", "DEVICENOW");
                                return false;
                            }
                        }
                    }
                    // A device missing from the lists is recorded in DEVICENOW as not calibrated
                    // but is not added to the lists; only WriteInfo appends entries.
                    WriteINIwithSection(strPID, strVID, strSID, "0", "DEVICENOW");
                }
                else
                {
                    WriteINIwithSection("", "", "", "", "DEVICEEVERFIND");
                    WriteINIwithSection(strPID, strVID, strSID, "0", "DEVICENOW");
                }
            }

            // Reached only for a device with no usable stored record.
            return false;
        }
    }
}
