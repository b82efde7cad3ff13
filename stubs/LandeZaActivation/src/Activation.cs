// Stand-in for the activations of the LandeZaActivation licensing library (outside the tree):
// one object per product, which reads that product's licence on this computer. This stand-in
// grants nothing: every product reports no licence, no running trial, an expired evaluation and
// no edition. A test that needs another state passes its own IActivation to a feature's
// injection constructor.
using System;

namespace LandeZaActivation
{
    public interface IActivation
    {
        string ProductName { get; }

        string DemoProductName { get; }

        string ProductVersion { get; }

        string DemoProductVersion { get; }

        int DemoRemainingDays { get; }

        int DemoTotalDays { get; }

        bool IsDemo { get; }

        bool IsActivated { get; }

        bool IsValid { get; }

        string ActivationCode { get; }

        bool IsExpired { get; }

        bool IsClockInvalid { get; }

        /// <summary>Drops what was read, so the next read sees the licence files again.</summary>
        void Invalidate();
    }

    public interface IOpticsProActivation : IActivation
    {
        bool IsElite { get; }

        bool IsEssential { get; }
    }

    public interface IFilmPack3Activation : IActivation
    {
        bool IsExpert { get; }

        FilmPack3Edition DemoType { get; set; }
    }

    public interface IFilmPack4Activation : IActivation
    {
        bool IsExpert { get; }
    }

    public interface IFilmPack5Activation : IActivation
    {
        bool IsElite { get; }

        LandeZaFilmPack5Edition DemoType { get; set; }
    }

    public enum FilmPack3Edition
    {
        Essential,
        Expert
    }

    public enum LandeZaFilmPack5Edition
    {
        Unknown,
        Essential,
        Elite
    }

    /// <summary>
    /// The refused state shared by every product of this stand-in.
    /// </summary>
    public abstract class RefusedActivation : IActivation
    {
        private readonly string productName;
        private readonly string productVersion;

        internal RefusedActivation(string productName, string productVersion)
        {
            this.productName = productName;
            this.productVersion = productVersion;
        }

        public string ProductName { get { return productName; } }

        public string DemoProductName { get { return productName; } }

        public string ProductVersion { get { return productVersion; } }

        public string DemoProductVersion { get { return productVersion; } }

        public int DemoRemainingDays { get { return 0; } }

        public int DemoTotalDays { get { return 0; } }

        public bool IsDemo { get { return false; } }

        public bool IsActivated { get { return false; } }

        public bool IsValid { get { return false; } }

        public string ActivationCode { get { return string.Empty; } }

        /// <summary>No licence and no trial period in force.</summary>
        public bool IsExpired { get { return true; } }

        /// <summary>The clock is not suspected: the copy is refused, not accused of tampering.</summary>
        public bool IsClockInvalid { get { return false; } }

        public void Invalidate()
        {
        }
    }

    public sealed class OpticsProActivation : RefusedActivation, IOpticsProActivation
    {
        private static readonly OpticsProActivation instance = new OpticsProActivation();

        private OpticsProActivation() : base("OpticsPro", "1")
        {
        }

        public static OpticsProActivation Instance { get { return instance; } }

        public bool IsElite { get { return false; } }

        public bool IsEssential { get { return false; } }
    }

    public sealed class FilmPack1Activation : RefusedActivation
    {
        private static readonly FilmPack1Activation instance = new FilmPack1Activation();

        private FilmPack1Activation() : base("FilmPack", "1")
        {
        }

        public static FilmPack1Activation Instance { get { return instance; } }
    }

    public sealed class FilmPack2Activation : RefusedActivation
    {
        private static readonly FilmPack2Activation instance = new FilmPack2Activation();

        private FilmPack2Activation() : base("FilmPack", "2")
        {
        }

        public static FilmPack2Activation Instance { get { return instance; } }
    }

    public sealed class FilmPack3Activation : RefusedActivation, IFilmPack3Activation
    {
        private static readonly FilmPack3Activation instance = new FilmPack3Activation();

        private FilmPack3Activation() : base("FilmPack", "3")
        {
        }

        public static FilmPack3Activation Instance { get { return instance; } }

        public bool IsExpert { get { return false; } }

        /// <summary>The edition a trial would be asked for; a choice of the program, kept as set.</summary>
        public FilmPack3Edition DemoType { get; set; }
    }

    public sealed class FilmPack4Activation : RefusedActivation, IFilmPack4Activation
    {
        private static readonly FilmPack4Activation instance = new FilmPack4Activation();

        private FilmPack4Activation() : base("FilmPack", "4")
        {
        }

        public static FilmPack4Activation Instance { get { return instance; } }

        public bool IsExpert { get { return false; } }
    }

    public sealed class FilmPack5Activation : RefusedActivation, IFilmPack5Activation
    {
        private static readonly FilmPack5Activation instance = new FilmPack5Activation();

        private FilmPack5Activation() : base("FilmPack", "5")
        {
            DemoType = LandeZaFilmPack5Edition.Elite;
        }

        public static FilmPack5Activation Instance { get { return instance; } }

        public bool IsElite { get { return false; } }

        /// <summary>The edition a trial would be asked for; a choice of the program, kept as set.</summary>
        public LandeZaFilmPack5Edition DemoType { get; set; }
    }

    public sealed class ViewPoint1Activation : RefusedActivation
    {
        private static readonly ViewPoint1Activation instance = new ViewPoint1Activation();

        private ViewPoint1Activation() : base("ViewPoint", "1")
        {
        }

        public static ViewPoint1Activation Instance { get { return instance; } }
    }

    public sealed class ViewPoint2Activation : RefusedActivation
    {
        private static readonly ViewPoint2Activation instance = new ViewPoint2Activation();

        private ViewPoint2Activation() : base("ViewPoint", "2")
        {
        }

        public static ViewPoint2Activation Instance { get { return instance; } }
    }
}
