/*
 * Watermark setting with an on/off flag, an image file name and a position. It is equatable so
 * settings can be compared, and IsAvailable reports whether the watermark can be used.
 */
namespace LandeZa.OpticsPro.Interfaces.OutputSettings
{
    using System;
    using System.Windows;

    public interface IWatermark : IEquatable<IWatermark>
    {
        bool Active { get; set; }
        string FileName { get; set; }
        Point Position { get; set; }

        bool IsAvailable();

    }
}
