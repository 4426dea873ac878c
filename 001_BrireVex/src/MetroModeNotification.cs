/*
 * Registers and unregisters a callback through a native DLL, but only when that DLL file exists in
 * the application directory (Util.ApPath). The cookie returned at registration is stored and later
 * passed back to unregister. A DllNotFoundException is only logged, while other exceptions pass to
 * the caller. The callback receives one of the METROSTATUS values.
 */
using System.IO;
using System.Runtime.InteropServices;
using System.Windows;

namespace BrireVex
{
    internal class MetroModeNotification
    {
        private const string moduleFileName = "MetroModeNotification.dll";

        public enum METROSTATUS
        {
            METROSTATUS_APP = 1,
            METROSTATUS_NO_APP = 2,
            METROSTATUS_STARTMENU = 3,
            METROSTATUS_NO_STARTMENU = 4,
            METROSTATUS_UNKNOW = 5
        }

        /// <summary>
        /// Stays 0 until register succeeds; unregister passes whatever value is stored, even if
        /// registration never happened.
        /// </summary>
        private int dwCookie;

        /// <summary>
        /// The callback uses the StdCall convention, while the two imported functions are declared
        /// Cdecl.
        /// </summary>
        [UnmanagedFunctionPointer(CallingConvention.StdCall)]
        public delegate void Listener(METROSTATUS visible);

        [DllImport("MetroModeNotification.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern int registerMetroModeNotification(Listener callback);

        [DllImport("MetroModeNotification.dll", CallingConvention = CallingConvention.Cdecl)]
        static extern void unregisterMetroModeNotification(int dwCookie); 
        
        /// <summary>
        /// The class keeps no reference to listener, so the caller has to hold the delegate for as
        /// long as native code may call it; otherwise the garbage collector can reclaim it.
        /// </summary>
        public void register(Listener listener)
        {
            if (File.Exists(Util.ApPath + "\\" + moduleFileName))
            {
                MyTracer.WriteLine(moduleFileName + " exist, register MetroModeNotification");

                try
                {
                    dwCookie = registerMetroModeNotification(listener);
                }
                catch (System.DllNotFoundException ex)
                {
                    MyTracer.WriteLine(ex.Message);
                }
            }
            else
            {
                MyTracer.WriteLine(moduleFileName + " doesn't exist");
            }
        }

        public void unregister()
        {
            // The same existence check guards unregistration, so nothing is called when the DLL is
            // absent.
            if (File.Exists(Util.ApPath + "\\" + moduleFileName))
            {
                MyTracer.WriteLine("unregister MetroModeNotification");
                try
                {
                    unregisterMetroModeNotification(dwCookie);
                }
                catch (System.DllNotFoundException ex)
                {
                    MyTracer.WriteLine(ex.Message);
                }
            }
        }
    }
}
