namespace Solvanex.Correction.Exif.ViewModel
{
    public class ExifInfo
    {
        /// <summary>
        /// Both members stay null; the shared Empty instance is built with this constructor.
        /// </summary>
        public ExifInfo()
        {
            Value = null;
            Description = null;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ExifInfo"/> class.
        /// </summary>
        /// <param name="description">The description.</param>
        /// <param name="value">The value.</param>
        public ExifInfo(string description, object value)
        {
            Description = description;
            Value = value;
        }

        public string Description { get; set; }

        public object Value { get; set; }

        /// <summary>
        /// Shared instance, so a change to its properties is seen by every user of Empty.
        /// </summary>
        public static readonly ExifInfo Empty = new ExifInfo();
    }
}
