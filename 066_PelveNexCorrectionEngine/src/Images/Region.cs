/*
 * Wraps a native region pointer behind IRegion. Each set operation, size query and shift forwards
 * this wrapper's pointer to the static member of the same name, along with the other region's
 * pointer for binary operations, so every change happens in native memory. Dispose(bool) runs
 * OnDispose when called explicitly and OnFinalize when called from the finalizer.
 */
namespace PelveNex.CorrectionEngine.Images
{
    using System;
    using System.Runtime.ExceptionServices;
    using System.Runtime.InteropServices;
    using PelveNex.Interfaces;

    public partial class Region : IRegion, IDisposable
    {
        unsafe public virtual bool IsEmpty
        {
            [return: System.Runtime.InteropServices.MarshalAs(System.Runtime.InteropServices.UnmanagedType.U1)] get
            {
                return GetIsEmpty(m_Region);
            }

        }

        unsafe public virtual void Add(IRegion region)
        {
            // The argument must be a Region of this assembly: any other IRegion implementation
            // throws InvalidCastException, and null throws NullReferenceException. Remove and Clip
            // follow the same rule.
            Add(m_Region, ((Region)region).m_Region);
        }

        unsafe public virtual void Remove(IRegion region)
        {
            Remove(m_Region, ((Region)region).m_Region);
        }

        unsafe public virtual void Clear()
        {
            Clear(m_Region);
        }

        unsafe public virtual void Clip(IRegion region)
        {
            Clip(m_Region,((Region)region).m_Region);
        }

        unsafe public virtual void Offset(int dx, int dy)
        {
            Offset(m_Region, dx, dy);
        }

        unsafe public virtual void Grow(UInt32 s)
        {
            Grow(m_Region, s);
        }

        unsafe public virtual void Round(UInt32 rx, UInt32 ry)
        {
            Round(m_Region, (System.UInt32)(rx), (System.UInt32)(ry));
        }

        unsafe public virtual UInt32 Size
        {
            get { return GetSize(m_Region); }
        }

        unsafe public virtual void ShiftLeft(UInt32 s)
        {
            ShiftLeft(m_Region, s);
        }

        unsafe public virtual void ShiftRight(UInt32 s)
        {
            ShiftRight(m_Region, s);
        }

        [HandleProcessCorruptedStateExceptions]
        protected virtual void Dispose([MarshalAs(UnmanagedType.U1)] Boolean disposing)
        {
            if (disposing)
            {
                OnDispose();
            }
            else
            {
                OnFinalize();
            }
        }

        public void Dispose()
        {
            Dispose(true);
            // Suppressing finalization after explicit disposal keeps the finalizer path from
            // running a second cleanup.
            GC.SuppressFinalize(this);
        }

        unsafe LandeZa.AppKit.Images.Region* m_Region;
        Boolean m_Disposed;

        [System.Runtime.CompilerServices.SpecialName]
        unsafe internal LandeZa.AppKit.Images.Region* op_Explicit()
        {
            return m_Region;
        }
    }
}
