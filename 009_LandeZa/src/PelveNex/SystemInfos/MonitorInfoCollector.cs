/*
 * Builds a list of MonitorInfo records, one per screen reported by Windows Forms, with pixel
 * bounds, colour depth and horizontal DPI. GetMonitorsInfo is the entry point. For each screen it
 * opens a GDI device context with CreateDC, reads the DPI through System.Drawing.Graphics, and
 * then releases both. The private helpers each read one DesktopMonitor property and turn any
 * exception into a logged error plus a default of "Unknown" or 0.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using PelveNex.Logger.Extension;
using PelveNex.SystemInfos.ROOT.CIMV2;

namespace PelveNex.SystemInfos
{
    public sealed class MonitorInfoCollector
    {
        /// <summary>
        /// CreateDC and DeleteDC form a pair: each non-zero handle returned by CreateDC has to be
        /// released with DeleteDC.
        /// </summary>
        [DllImport("gdi32.dll")]
        private static extern IntPtr CreateDC(string strDriver, string strDevice, string strOutput, IntPtr pData);

        [DllImport("gdi32.dll")]
        private static extern bool DeleteDC(IntPtr hdc);

        /// <summary>
        /// An exception part-way through stops the loop but keeps the entries already added, so the
        /// result can be shorter than the screen count, or empty.
        /// </summary>
        public static List<MonitorInfo> GetMonitorsInfo()
        {
            var monitorinfos = new List<MonitorInfo>();
            try
            {
                for (var i = 0; i < Screen.AllScreens.Count(); i++)
                {
                    var newMonitor = new MonitorInfo();
                    // Names are 1-based and follow the order of Screen.AllScreens, not a hardware
                    // identifier. For example, the third screen (i = 2) becomes DesktopMonitor3.
                    newMonitor.name = string.Format("DesktopMonitor{0}", i + 1);
                    newMonitor.width = (uint) Screen.AllScreens[i].Bounds.Width;
                    newMonitor.height = (uint) Screen.AllScreens[i].Bounds.Height;
                    newMonitor.bitsPerPixel = (uint) Screen.AllScreens[i].BitsPerPixel;

                    // The screen's device name is passed as the driver argument. If CreateDC fails
                    // it returns IntPtr.Zero, and resolution keeps its default value.
                    var screenDC = CreateDC(Screen.AllScreens[i].DeviceName, null, null, IntPtr.Zero);
                    if (screenDC != IntPtr.Zero)
                    {
                        // The Graphics object is disposed before DeleteDC, so it no longer uses
                        // the handle when the device context is freed.
                        var g = System.Drawing.Graphics.FromHdc(screenDC);
                        // DpiX is a float, and the cast truncates it: 96.0 becomes 96 and 143.9
                        // would become 143.
                        newMonitor.resolution = (uint) g.DpiX;
                        g.Dispose();
                        DeleteDC(screenDC);
                    }

                    // Screens with a zero width or height are left out of the result.
                    if (newMonitor.width > 0 && newMonitor.height > 0)
                        monitorinfos.Add(newMonitor);
                }
            }
            catch (Exception ex)
            {
                Log.Helper.SystemInfos().Error("MonitorInfoCollector exception : {0}", ex.Message);
                Log.Helper.SystemInfos().Error("MonitorInfoCollector stack trace : {0}", ex.StackTrace);
            }

            return monitorinfos;
        }

        /// <summary>
        /// Like the width, height and resolution helpers below, this method wraps a single
        /// DesktopMonitor property read. It logs the message and stack trace of any exception and
        /// returns a placeholder instead of throwing.
        /// </summary>
        private static string GetMonitorName(DesktopMonitor desktopMonitor)
        {
            try
            {
                return desktopMonitor.DeviceID;
            }
            catch (Exception ex)
            {
                Log.Helper.SystemInfos().Error("MonitorInfoCollector exception : {0}", ex.Message);
                Log.Helper.SystemInfos().Error("MonitorInfoCollector stack trace : {0}", ex.StackTrace);
                return "Unknown";
            }
        }

        private static uint GetMonitorWidth(DesktopMonitor desktopMonitor)
        {
            try
            {
                return desktopMonitor.ScreenWidth;
            }
            catch (Exception ex)
            {
                Log.Helper.SystemInfos().Error("MonitorInfoCollector exception : {0}", ex.Message);
                Log.Helper.SystemInfos().Error("MonitorInfoCollector stack trace : {0}", ex.StackTrace);
                return 0;
            }
        }

        private static uint GetMonitorHeight(DesktopMonitor desktopMonitor)
        {
            try
            {
                return desktopMonitor.ScreenHeight;
            }
            catch (Exception ex)
            {
                Log.Helper.SystemInfos().Error("MonitorInfoCollector exception : {0}", ex.Message);
                Log.Helper.SystemInfos().Error("MonitorInfoCollector stack trace : {0}", ex.StackTrace);
                return 0;
            }
        }

        private static uint GetMonitorResolution(DesktopMonitor desktopMonitor)
        {
            try
            {
                // Only the horizontal logical-inch density is read, which matches the DpiX value
                // used in GetMonitorsInfo.
                return desktopMonitor.PixelsPerXLogicalInch;
            }
            catch (Exception ex)
            {
                Log.Helper.SystemInfos().Error("MonitorInfoCollector exception : {0}", ex.Message);
                Log.Helper.SystemInfos().Error("MonitorInfoCollector stack trace : {0}", ex.StackTrace);
                return 0;
            }
        }
    }
}
