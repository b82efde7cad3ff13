/*
 * Declares the enums and delegates shared across the item, source and correction contracts: image
 * rotation, list change actions, module status, ratings, processing flags, item-state bit flags
 * and volume types. It also declares handler signatures for source, selection, settings and
 * deletion events.
 */
using System;

namespace LandeZa.OpticsPro.Interfaces
{
    /// <summary>
    /// None is implicitly 0 and Clockwise0 is explicitly 0, so the two are the same value.
    /// Clockwise90, Clockwise180 and Clockwise270 then follow as 1, 2 and 3.
    /// </summary>
    public enum ImageRotation
    {
        None,
        Clockwise0 = 0,
        Clockwise90,
        Clockwise180,
        Clockwise270
    }

    /// <summary>
    /// Action that happen on the current selected list.
    /// </summary>
    public enum ListChangeAction
    {
        /// <summary>
        /// notify that a new list has been selected
        /// </summary>
        NewListSelected,

        /// <summary>
        /// notify that User want to Rename the current List Selection
        /// </summary>
        ListRenamed
    }

    /// <summary>
    /// Backed by uint and numbered 0 to 5 in declaration order. Each Description attribute holds
    /// the label text for its value.
    /// </summary>
    public enum ModuleStatus : uint
    {
        [System.ComponentModel.Description("Not found")]
        NoCaf,
        [System.ComponentModel.Description("Available for download")]
        NoCafButAvailable,
        [System.ComponentModel.Description("Ambiguity")]
        CafAmbiguity,
        [System.ComponentModel.Description("Ambiguity resolved")]
        CafAmbiguityResolved,
        [System.ComponentModel.Description("Found")]
        CafLoadStatusOk,
        [System.ComponentModel.Description("Error")]
        CafUndefined
    }

    /// <summary>
    /// ZeroStar through FiveStars are aliases, so OneStar equals Rating1, which is 1, and ZeroStar
    /// equals Nothing, which is 0.
    /// </summary>
    public enum Rating { Nothing, Rating1, Rating2, Rating3, Rating4, Rating5, ZeroStar = Nothing, OneStar = Rating1, TwoStars = Rating2, ThreeStars = Rating3, FourStars = Rating4, FiveStars = Rating5 }

    public enum ShouldProcess { Yes, No, Maybe }

    /// <summary>
    /// Each member is a separate bit, so states combine with |. For example, HasSourceItem |
    /// HasMetadata | SourceItemRaw is 0x2 | 0x8 | 0x10 = 0x1A. Paired members such as NoMetadata
    /// and HasMetadata are distinct bits, so nothing in the type stops both or neither being set.
    /// </summary>
    [Flags]
    public enum SourceItemState
    {
        Undefined           = 0x0000,
        NoSourceItem        = 0x0001,
        HasSourceItem       = 0x0002,
        NoMetadata          = 0x0004,
        HasMetadata         = 0x0008,
        SourceItemRaw       = 0x0010,
        SourceItemRgb       = 0x0020,
        HasCaf              = 0x0040,
        IsCalibrated        = 0x0080,
        IsSupportedBody     = 0x0100,
        IsCreatedByLandeZa      = 0x0200,
        IsSupportedSourceItem = 0x0400,
        IsMultiFrame        = 0x0800,
        // Image kinds some palettes read; nothing sets them yet.
        BlackAndWhiteImage  = 0x1000,
        LocalAdjustment     = 0x2000,
        LandeZa_Vignetting  = 0x4000
    }

    public enum VolumeType { Undefined, Unreachable, Local, Network, Removable }

    #region delegates
    public delegate void SourceChangedHandler(object sender, IDopSource previousSource, IDopSource newSource);
    public delegate void PrimarySelectedItemChangedHandler(object sender, PrimarySelectedItemChangedEventArgs args);
    public delegate void SelectedItemsChangedHandler(object sender, SelectedItemsChangedEventArgs args);
    public delegate void SourceItemsChangedHandler(IDopSource sender, System.ComponentModel.CollectionChangeEventArgs e);
    public delegate void ValueChangedHandler(Type correctionType, string propertyName, bool isUndoRedoTransaction);
    public delegate void SettingsChangedHandler(ICorrectionSettings sender);
    /// <summary>
    /// CancelEventArgs lets a handler set Cancel. ItemDeletedHandler carries no such argument.
    /// </summary>
    public delegate void ItemDeletingHandler(IDopItem deletingItem, System.ComponentModel.CancelEventArgs args);
    public delegate void ItemDeletedHandler(IDopItem deletedItem);
    #endregion
}
