/*
 * Adds extension methods on RegistryKey that read and write values without throwing. Any failure
 * other than a null key is logged and reported as false.
 */
using System;
using Microsoft.Win32;
using PelveNex.Logger.Extension;
using PelveNex.Logger;

namespace LandeZa.OpticsPro.DopCommon
{
    public static class Registry
    {       
        public static bool TryGetValue<T>(this RegistryKey baseKey, string keyName, out T value)
        {
            value = default(T);
            // The value is reset first, so a false result leaves default(T) rather than the
            // caller's input.
            return TryGetValueOrDefault(baseKey, keyName, ref value);
        }

        public static bool TryGetValueOrDefault<T>(this RegistryKey baseKey, string keyName, ref T value)
        {
            if (baseKey == null)
                throw new ArgumentNullException("baseKey");
   
            try
            {
                var key = baseKey.GetValue(keyName, null);
                if (key != null)
                {
                    // Convert.ChangeType converts the stored object, for example a string '5' read
                    // as int gives 5. A failed conversion is caught below and the ref value stays
                    // unchanged.
                    value = (T)Convert.ChangeType(key, typeof(T));
                    return true;
                }
            }
            catch (Exception ex)
            {
                Log.Helper.DopCommon().Error(string.Format("Error in Registry.TryGetValueOrDefault {0} ({1})", keyName, baseKey.ToString()), ex.Message);
            }

            return false;
        }

        public static bool TrySetValue<T>(this RegistryKey baseKey, string keyName, T value)
        {
            if (baseKey == null)
                throw new ArgumentNullException("baseKey");

            try
            {
                // SetValue infers the registry value kind from the runtime type of value.
                baseKey.SetValue(keyName, value);
                return true;
            }
            catch (Exception ex)
            {
                Log.Helper.DopCommon().Error(string.Format("Error in Registry.TrySetValue {0} ({1})", keyName, baseKey.ToString()), ex.Message);
            }

            return false;
        }
    }
}
