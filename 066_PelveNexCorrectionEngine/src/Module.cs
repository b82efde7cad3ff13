/*
 * Converts generic string-keyed dictionaries into engine dictionaries, and reads, releases and
 * assigns handles to native objects, images, color spaces and Exif records. Each handle is treated
 * as a slot holding one pointer to its target. Getters return that pointer as stored. Release
 * methods pass a non-null target to ReleaseObject and then null the slot. Assign and copy methods
 * store the other handle's pointer and call ResetObject on it when it is not null.
 */
using System;
using System.Collections.Generic;
using PelveNex.CorrectionEngine.Base;

internal unsafe partial class Module
{
    /// <summary>
    /// Builds an engine dictionary from a generic dictionary, converting nested dictionaries,
    /// also those held inside arrays.
    /// </summary>
    internal static PelveNex.CorrectionEngine.Collection.Dictionary ConvertToDictionary(Dictionary<string, object> source)
    {
        // Arrays are converted in place: their dictionary elements are replaced, so the caller's
        // array changes and that same array instance is added to the result.
        PelveNex.CorrectionEngine.Collection.Dictionary result = new PelveNex.CorrectionEngine.Collection.Dictionary();
        foreach (string key in source.Keys)
        {
            object value = source[key];
            // A null value matches neither branch and is added to the result as null.
            if (value != null && value.GetType().IsArray)
            {
                Array items = (Array)value;
                for (int index = 0; index < items.Length; index++)
                {
                    object item = items.GetValue(index);
                    // The type check is exact, so derived dictionary types stay as they are, and
                    // arrays nested inside arrays are not searched; for {"a": [{"b": 1}, 2]},
                    // element 0 becomes an engine dictionary and 2 is kept.
                    if (item != null && item.GetType() == typeof(Dictionary<string, object>))
                    {
                        items.SetValue(ConvertToDictionary((Dictionary<string, object>)item), index);
                    }
                }
            }
            else if (value != null && value.GetType() == typeof(Dictionary<string, object>))
            {
                // Recursion goes one call deeper per level of nesting.
                value = ConvertToDictionary((Dictionary<string, object>)value);
            }
            result.Add(key, value);
        }
        return result;
    }

    #region Object reference

    internal static LandeZa.Object* GetObjectPointer(ObjectRef* handle)
    {
        // The handle's first pointer-sized field is read as the object pointer; the handle itself
        // is not checked for null.
        return *(LandeZa.Object**)handle;
    }

    internal static void ReleaseObjectPointer(ObjectRef* handle)
    {
        LandeZa.Object* target = *(LandeZa.Object**)handle;
        if (target != null)
        {
            // Nulling the slot after the release makes a second call on the same handle do
            // nothing.
            ReleaseObject(target);
            *(LandeZa.Object**)handle = null;
        }
    }

    /// <summary>
    /// The slot is overwritten without releasing the object it held before.
    /// </summary>
    internal static ObjectRef* AssignJoHandle(ObjectRef* handle, ObjectRef* other)
    {
        LandeZa.Object* target = *(LandeZa.Object**)other;
        *(LandeZa.Object**)handle = target;
        if (target != null)
        {
            // ResetObject is skipped for a null target, so an empty source handle just empties
            // this one.
            ResetObject(target);
        }
        return handle;
    }

    internal static LandeZa.Object* GetObjectPointerAlt(ObjectRef* handle)
    {
        return *(LandeZa.Object**)handle;
    }

    internal static ObjectRef* AssignJoObject(ObjectRef* handle, LandeZa.Object* target, bool retain)
    {
        *(LandeZa.Object**)handle = target;
        // When retain is false, the pointer is stored without calling ResetObject.
        if (target != null && retain)
        {
            ResetObject(target);
        }
        return handle;
    }

    internal static ObjectRef* AssignJoCopy(ObjectRef* handle, ObjectRef* other)
    {
        LandeZa.Object* target = *(LandeZa.Object**)other;
        *(LandeZa.Object**)handle = target;
        if (target != null)
        {
            ResetObject(target);
        }
        return handle;
    }

    #endregion

    #region Image reference

    internal static LandeZa.Image* GetImagePointer(ImageRef* handle)
    {
        return *(LandeZa.Image**)handle;
    }

    internal static void ReleaseImageHandle(ImageRef* handle)
    {
        LandeZa.Image* image = *(LandeZa.Image**)handle;
        if (image != null)
        {
            // The image pointer is cast to the object type so the shared release routine can take
            // it.
            ReleaseObject((LandeZa.Object*)image);
            *(LandeZa.Image**)handle = null;
        }
    }

    internal static ImageRef* AssignImageHandle(ImageRef* handle, ImageRef* other)
    {
        LandeZa.Image* image = *(LandeZa.Image**)other;
        *(LandeZa.Image**)handle = image;
        if (image != null)
        {
            // Same pattern as the object handles: only a non-null image reaches ResetObject.
            ResetObject((LandeZa.Object*)image);
        }
        return handle;
    }

    internal static LandeZa.Image* GetImagePointerAlt(ImageRef* handle)
    {
        return *(LandeZa.Image**)handle;
    }

    internal static ImageRef* CopyImageHandle(ImageRef* handle, ImageRef* other)
    {
        LandeZa.Image* image = *(LandeZa.Image**)other;
        *(LandeZa.Image**)handle = image;
        if (image != null)
        {
            ResetObject((LandeZa.Object*)image);
        }
        return handle;
    }

    #endregion

    #region Color space reference

    internal static LandeZa.ColorSpace* GetColorSpacePointer(ColorSpaceRef* handle)
    {
        return *(LandeZa.ColorSpace**)handle;
    }

    internal static LandeZa.ColorSpace* GetColorSpacePointerAlt(ColorSpaceRef* handle)
    {
        return *(LandeZa.ColorSpace**)handle;
    }

    internal static void ReleaseColorSpaceHandle(ColorSpaceRef* handle)
    {
        LandeZa.ColorSpace* colorSpace = *(LandeZa.ColorSpace**)handle;
        if (colorSpace != null)
        {
            // As with images, the color space is passed to ReleaseObject as an object and the slot
            // is then cleared.
            ReleaseObject((LandeZa.Object*)colorSpace);
            *(LandeZa.ColorSpace**)handle = null;
        }
    }

    internal static ColorSpaceRef* AssignColorSpaceHandle(ColorSpaceRef* handle, ColorSpaceRef* other)
    {
        LandeZa.ColorSpace* colorSpace = *(LandeZa.ColorSpace**)other;
        *(LandeZa.ColorSpace**)handle = colorSpace;
        if (colorSpace != null)
        {
            ResetObject((LandeZa.Object*)colorSpace);
        }
        return handle;
    }

    #endregion

    #region Exif reference

    internal static LandeZa.Exif* GetExifPointer(ExifRef* handle)
    {
        return *(LandeZa.Exif**)handle;
    }

    internal static LandeZa.Exif* GetExifPointerAlt(ExifRef* handle)
    {
        return *(LandeZa.Exif**)handle;
    }

    internal static void ReleaseExifHandle(ExifRef* handle)
    {
        LandeZa.Exif* exif = *(LandeZa.Exif**)handle;
        if (exif != null)
        {
            ReleaseObject((LandeZa.Object*)exif);
            *(LandeZa.Exif**)handle = null;
        }
    }

    internal static ExifRef* AssignExifHandle(ExifRef* handle, ExifRef* other)
    {
        LandeZa.Exif* exif = *(LandeZa.Exif**)other;
        *(LandeZa.Exif**)handle = exif;
        if (exif != null)
        {
            // The previous Exif pointer in this slot is not released before it is replaced.
            ResetObject((LandeZa.Object*)exif);
        }
        return handle;
    }

    #endregion
}
