/*
 * Produces Bitmap icons for shell items, registered COM classes and icon references. A shell item
 * either supplies its own icon or is resolved through the shell's system icon index, and each
 * index is converted once into a process-wide static cache. CLSID and icon-reference lookups both
 * end in GetBitmapFromModule, which reads an .ico file or extracts an icon from a module and
 * releases the native handle. Failures in these lookups are logged and returned as null.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Runtime.InteropServices;

using LandeZa.OpticsPro.ImportPlugins.FileSystem.Interfaces;

using PelveNex.Interop;
using PelveNex.Interop.Shell;
using PelveNex.Logger.Extension;

using Microsoft.Win32;
using Microsoft.WindowsAPICodePack.Shell;

using PostSharp.Patterns.Contracts;

using ShellDll;

namespace LandeZa.OpticsPro.ImportPlugins.FileSystem
{
    internal abstract class IconHelper
    {
        /// <summary>
        /// Maps a system icon index to its converted bitmap, and no entry is ever removed. Index 0
        /// is seeded with a blank 16x16 bitmap, so items the shell reports at index 0 get an empty
        /// image without an icon handle being fetched.
        /// </summary>
        private static readonly Dictionary<int, Bitmap> IconsCache;

        static IconHelper()
        {
            IconsCache = new Dictionary<int, Bitmap>();
            IconsCache.Add(0, new Bitmap(16, 16));
        }

        public static Bitmap GetBitmap(DirectoryInfoEx key)
        {
            ICustomIconDirectoryInfoEx customIconKey = key as ICustomIconDirectoryInfoEx;
            // The custom icon is used only when the item implements the interface and its Icon is
            // non-null.
            return customIconKey != null && customIconKey.Icon != null ? customIconKey.Icon : GetBitmapInternal(key);
        }

        public static Bitmap GetBitmapFromCLSID(Guid clsid)
        {
            try
            {
                using (RegistryKey classes = RegistryKey.OpenBaseKey(RegistryHive.ClassesRoot, RegistryView.Default))
                {
                    // The "B" format gives the braced GUID form used in CLSID key names.
                    string registryKey = String.Format("CLSID\\{0}\\DefaultIcon", clsid.ToString("B"));
                    using (RegistryKey iconKey = classes.OpenSubKey(registryKey, false))
                    {
                        // The default value has the form "module,index": "shell32.dll,3" gives
                        // module "shell32.dll" and resource 3, and a value with no comma gives 0.
                        // A missing key or value throws here and ends in the catch below.
                        string[] iconKeyData = ((string)iconKey.GetValue(null)).Split(new[] { ',' });
                        string moduleName    = iconKeyData[0];
                        int resourceId       = iconKeyData.Length > 1 ? int.Parse(iconKeyData[1]) : 0;

                        return GetBitmapFromModule(moduleName, resourceId);
                    }
                }
            }
            catch (Exception exception)
            {
                Log.Helper.FSImportPlugin().Error(exception, "Unable to retrieve an icon from CLSID={0}", clsid.ToString());
            }

            return null;
        }

        public static Bitmap GetBitmapFromIconReference([NotNull] IconReference reference)
        {
            try
            {
                return GetBitmapFromModule(reference.ModuleName, reference.ResourceId);
            }
            catch (Exception exception)
            {
                Log.Helper.FSImportPlugin().Error(exception, "Unable to retrieve an icon from module '{0}' with the resource ID = {1}.", reference.ModuleName, reference.ResourceId);
            }

            return null;
        }

        private static Bitmap GetBitmapFromModule(string module, int resourceId)
        {
            // An .ico file is loaded directly, and resourceId is ignored.
            if (Path.GetExtension(module).ToLowerInvariant() == ".ico")
            {
                using (Icon icon = new Icon(module))
                {
                    return icon.ToBitmap();
                }
            }

            Bitmap result = null;
            IntPtr[] largeIcon = new IntPtr[1];
            try
            {
                // Only one large icon is requested; the small-icon array is null.
                if (ShellApi.ExtractIconEx(module, resourceId, null, largeIcon, 1) > 0)
                {
                    // Icon.FromHandle does not own the handle, and ToBitmap copies the image, so
                    // the handle can be destroyed in the finally once the bitmap exists.
                    using (Icon icon = Icon.FromHandle(largeIcon[0]))
                    {
                        result = icon.ToBitmap();
                    }
                }
            }
            finally
            {
                if (largeIcon[0] != IntPtr.Zero)
                {
                    User32.DestroyIcon(largeIcon[0]);
                }
            }

            return result;
        }

        /// <summary>
        /// The class is abstract with a protected constructor, so it is used only through its
        /// static members.
        /// </summary>
        protected IconHelper()
        {
        }

        private static Bitmap GetBitmapInternal(DirectoryInfoEx key)
        {
            PIDL pidl = null;
            try
            {
                // This method frees the PIDL it reads here, in the finally, on every path where it
                // is non-null.
                pidl = key.PIDL;
                if(pidl == null)
                {
                    return null;
                }

                // The index is fetched first, so an icon handle is requested only for indexes not
                // yet cached.
                int iconIndex = RetrieveFileIconIndex(pidl);
                if (!IconsCache.ContainsKey(iconIndex))
                {
                    IntPtr iconHandle = RetrieveFileIcon(pidl);
                    try
                    {
                        if (iconHandle != IntPtr.Zero)
                        {
                            IconsCache.Add(iconIndex, Icon.FromHandle(iconHandle).ToBitmap());
                        }
                    }
                    finally
                    {
                        if (iconHandle != IntPtr.Zero)
                        {
                            User32.DestroyIcon(iconHandle);
                        }
                    }
                }
                // If no handle came back for a new index, nothing was added, and this lookup
                // throws; the catch turns that into a null result.
                return IconsCache[iconIndex];
            }
            catch (Exception exception)
            {
                // Reading key.FullName may itself throw, so a second message without the name
                // serves as a fallback.
                try
                {
                    Log.Helper.FSImportIconCache().Warn(exception, "Unable to retrieve icon for {0}", key.FullName);
                }
                catch (Exception e)
                {
                    Log.Helper.FSImportIconCache().Warn(e, "Unable to retrieve icon. Invalid key");
                }

                return null;
            }
            finally
            {
                if (pidl != null)
                {
                    pidl.Free();
                }
            }
        }

        private static IntPtr RetrieveFileIcon(PIDL pidl)
        {
            Shell32.SHFILEINFO sfi = new Shell32.SHFILEINFO();
            Shell32.SHGetFileInfo(pidl.Ptr, 0, ref sfi, (uint)Marshal.SizeOf(sfi), SHGFI.PIDL | SHGFI.USEFILEATTRIBUTES | SHGFI.SMALLICON | SHGFI.ICON | SHGFI.SYSICONINDEX);
            // Index 0 counts as no icon. For any other index the caller owns hIcon and must
            // destroy it.
            return (sfi.iIcon == 0) ? IntPtr.Zero : sfi.hIcon;
        }

        private static int RetrieveFileIconIndex(PIDL pidl)
        {
            Shell32.SHFILEINFO sfi = new Shell32.SHFILEINFO();
            Shell32.SHGetFileInfo(pidl.Ptr, 0, ref sfi, (uint)Marshal.SizeOf(sfi), SHGFI.PIDL | SHGFI.USEFILEATTRIBUTES | SHGFI.SYSICONINDEX);
            return sfi.iIcon;
        }
    }
}
