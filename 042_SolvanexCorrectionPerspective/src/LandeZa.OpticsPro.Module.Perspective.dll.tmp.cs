/*
 * Declares the settings of a perspective correction, with the enums they use. Each property of
 * IPerspectiveCorrection carries a string key attribute, and most also carry a default attribute
 * and, for integers, a range validator. The other namespaces declare a context that exposes the
 * mode and projected points, and a validator contract that signals changes to its validity.
 */
namespace Solvanex.Correction.Perspective {
    using System;
    using System.ComponentModel;
    using Solvanex.Correction.Common;
    using Solvanex.Correction.Common.Analytics;
    using PelveNex.CorrectionEngine.Settings.Attributes;
    using PelveNex.CorrectionEngine.Settings.Converters;
    using PelveNex.CorrectionEngine.Settings.Interfaces;
    using PelveNex.CorrectionEngine.Settings.Validators;
    
    public interface IPerspectiveCorrection : IBaseCorrection {
        [AppKitCorrectionActivation]
        [AppKitNoCorrectionValue(false)]
        [AppKitDefaultValue(false)]
        [AppKitKey("KeystoningActive")]
        [AnalyticsCorrectionActivation]
        bool Active { get; set; }
        
        /// <summary>
        /// Each integer setting passes IntValueRangeValidator together with two integers, here 0
        /// and 100.
        /// </summary>
        [AppKitValueValidator(typeof(IntValueRangeValidator), 0, 100)]
        [AppKitDefaultValue(100)]
        [AppKitKey("KeystoningBlendingIntensity")]
        int Intensity { get; set; }
        
        /// <summary>
        /// UpDown and LeftRight share the symmetric pair -125 and 125 and both default to 0.
        /// </summary>
        [AppKitValueValidator(typeof(IntValueRangeValidator), -125, 125)]
        [AppKitDefaultValue(0)]
        [AppKitKey("KeystoningUpDown")]
        int UpDown { get; set; }
        
        [AppKitValueValidator(typeof(IntValueRangeValidator), -125, 125)]
        [AppKitDefaultValue(0)]
        [AppKitKey("KeystoningLeftRight")]
        int LeftRight { get; set; }
        
        /// <summary>
        /// Unlike the other integer settings, Scale has no AppKitDefaultValue attribute; its
        /// validator integers are 50 and 200.
        /// </summary>
        [AppKitValueValidator(typeof(IntValueRangeValidator), 50, 200)]
        [AppKitKey("KeystoningScale")]
        int Scale { get; set; }
        
        [AppKitValueValidator(typeof(IntValueRangeValidator), -100, 100)]
        [AppKitDefaultValue(0)]
        [AppKitKey("KeystoningHVRatio")]
        int HVRatio { get; set; }
        
        /// <summary>
        /// The System.ComponentModel TypeConverter attribute ties AppKitEnumConverter to this
        /// property for conversion to and from other types.
        /// </summary>
        [TypeConverter(typeof(AppKitEnumConverter))]
        [AppKitDefaultValue(PerspectiveMode.None )]
        [AppKitKey("KeystoningMode")]
        PerspectiveMode Mode { get; set; }
        
        /// <summary>
        /// Points uses its own MultiPointsConverter and an argument-free default attribute in place
        /// of AppKitDefaultValue.
        /// </summary>
        [TypeConverter(typeof(MultiPointsConverter))]
        [AppKitMultiPointsDefaultValue]
        [AppKitKey("KeystoningPoints")]
        MultiPoints Points { get; set; }
        
        [AppKitDefaultValue(true)]
        [AppKitKey("KeystoningKeepCenter")]
        bool KeepCenter { get; set; }
        
        [AppKitDefaultValue(false)]
        [AppKitKey("KeystoningKeepOriginalSize")]
        bool PerspectiveKeepOriginalSize { get; set; }
        
        /// <summary>
        /// The default is written as the float literal 300f to match the property's type.
        /// </summary>
        [AppKitDefaultValue(300f)]
        [AppKitKey("OutputImageMaxSize")]
        float OutputImageMaxSize { get; set; }
    }
    public enum PointsModes {
        Aucun,
        QuatrePoints,
        Verticales,
        Horizontales,
    }
    public enum PerspectiveMode {
        [AppKitEnum("None")]
        None,
        [AppKitEnum("Parallel")]
        Parallel,
        [AppKitEnum("Rectangle")]
        Rectangle,
        /// <summary>
        /// This member is tagged FourLines rather than its own name, unlike the three members
        /// above.
        /// </summary>
        [AppKitEnum("FourLines")]
        OctaPoints,
    }
}
namespace Solvanex.Correction.Perspective.Context {
    using System.Windows;
    using PelveNex.UI.UI.Tools;
    using Solvanex.Correction.Perspective.PreviewTools;
    
    /// <summary>
    /// TryGetPointsInInputAbsoluteCoordinates follows the Try pattern: a bool result, with the
    /// points handed back through the out parameter.
    /// </summary>
    public interface IMultiPointsPerspectiveContext {
        PerspectiveMode PerspectiveMode { get; }
        IProjectedPoint[] ProjectedPoints { get; }
        bool TryGetPointsInInputAbsoluteCoordinates(out Point[] points);
    }
}






namespace Solvanex.Correction.Perspective.PreviewTools {
    using System;
    
    /// <summary>
    /// ValidityChanged is a parameterless Action, so listeners learn only that validity changed and
    /// must read IsValid for the new value.
    /// </summary>
    public interface IPointsConfigurationValidator {
        event Action ValidityChanged;
        
        bool IsValid { get; }
        
        void ValidatePointsConfiguration();
    }
}
