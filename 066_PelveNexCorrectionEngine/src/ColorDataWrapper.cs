/*
 * Exposes a native colour-data object to managed code, mainly its as-shot white balance. LockExif
 * hands it the read-only metadata of a native Exif object and records whether that worked.
 * GetWBAsShot reports the stored preset, temperature and tint only while that record is true, and
 * UnlockExif releases the lock. A static overload checks white-balance preset validity on a raw
 * pointer without needing a wrapper.
 */
namespace PelveNex.CorrectionEngine
{
    using System;

    using PelveNex.Interfaces;
    using Clr = System.Runtime.InteropServices;

    public partial class ColorDataWrapper : IColorData, IDisposable
    {
        unsafe public virtual void UnlockExif()
        {
            if(m_pColorData != null)
            {
                m_pColorData->UnlockExif();
            }
        }

        [return: Clr::MarshalAs(Clr::UnmanagedType.U1)]
        unsafe public virtual bool LockExif(IExif i_exif)
        {
            if (m_pColorData == null)
            {
                return false;
            }

            if (i_exif == null)
            {
                return false;
            }

            LandeZa.AppKit.Images.Exif *pExif;

            IntPtr result = i_exif.ExifData;
            // ExifData is taken as the address of a native Exif object; the lock below
            // dereferences it without further checks.
            pExif = (LandeZa.AppKit.Images.Exif*)(result.ToPointer());

            // The outcome is kept in m_bValid rather than returned. This method returns true
            // whenever the call was made, so callers read Valid to learn whether the lock worked.
            m_bValid = m_pColorData->LockExif(pExif->LockMetadataReadOnly(), 0);

            return true;
        }

        public virtual bool Valid
        {
            [return: Clr::MarshalAs(Clr::UnmanagedType.U1)] get { return m_bValid; }
        }

        private void OnFinalize()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        [return: Clr::MarshalAs(Clr::UnmanagedType.U1)]
        unsafe public virtual bool GetWBAsShot(ref int o_eWBPreset, ref float o_fTemp, ref float o_fTint)
        {
            if (m_pColorData == null)
            {
                return false;
            }

            if (!m_bValid)
            {
                return false;
            }

            // On a false return the three ref arguments keep whatever values the caller passed in.
            o_eWBPreset = (int)m_presetAsShot;
            o_fTemp = m_fTempAsShot;
            o_fTint = m_fTintAsShot;

            return true;
        }

        [return: Clr::MarshalAs(Clr::UnmanagedType.U1)]
        unsafe public virtual bool GetIsWBPresetValid()
        {
            if (m_pColorData == null)
            {
                return false;
            }

            System.IntPtr ptr = new System.IntPtr(m_pColorData);
            if(System.IntPtr.Zero == ptr)
            {
                return false;
            }

            return m_pColorData->IsWBPresetValid();
        }

        [return: Clr::MarshalAs(Clr::UnmanagedType.U1)]
        unsafe public static bool GetIsWBPresetValid(IntPtr nativeColorData)
        {
            if (nativeColorData == System.IntPtr.Zero)
            {
                return false;
            }

            return ((global::ColorData*)nativeColorData.ToPointer())->IsWBPresetValid();
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        private bool m_bValid;
        unsafe global::ColorData* m_pColorData;
        global::StringPresetID m_presetAsShot;
        float m_fTempAsShot;
        float m_fTintAsShot;
    }
}
