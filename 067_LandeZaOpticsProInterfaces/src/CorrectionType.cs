/*
 * Flags enum of correction categories; each member is a distinct bit so categories combine, for
 * example Light | Color is 12.
 */
using System;

namespace LandeZa.OpticsPro.Interfaces
{
    [Flags]
    public enum CorrectionType
    {
        Custom = 1,
        EssentialTools = 2,
        Light = 4,
        Color = 8,
        Detail = 16,
        Geometry = 32,
        FilmPack = 64,
        ViewPoint = 128
    }
}
