/*
 * IPixelData exposes dimensions plus a raw data pointer. IRegion is edited in place by Add,
 * Remove, Clip, Offset and similar calls, and is read back one rectangle at a time through GetRect
 * by index.
 */
namespace PelveNex.CorrectionEngine.Interfaces.Engine 
{
    using System;
    using System.Drawing;

    public interface IPixelData 
    {
        int Width { get;}
        int Height { get;}
        IntPtr Data { get;}
    }
    public interface IRegion 
    {
        void Add(IRegion region);
        void Remove(IRegion region);
        void Clear();
        void Clip(IRegion region);
        void Offset(int dx, int dy);
        void Grow(uint s);
        void Round(uint rx, uint ry);
        uint Size { get;}
        bool IsEmpty { get;}
        void ShiftLeft(uint s);
        void ShiftRight(uint s);
        Rectangle GetRect(int idx);
    }
}
