using System;
using System.IO;
using System.Linq;

namespace PelveNex.Logger
{
    /// <summary>
    /// logger writer - react when a string is sent to a stream (StringWriter)
    /// </summary>
    public class LoggerWriter : StringWriter
    {
        #region private

        private readonly LogLevel level;
        private readonly ILogger logger;
        private readonly object writeLock = new object();

        #endregion

        #region constructor

        /// <summary>
        /// logger writer constructor
        /// </summary>
        /// <param name="logger">logger</param>
        /// <param name="level">log level</param>
        public LoggerWriter(ILogger logger, LogLevel level)
        {
            // Checked here so a null logger fails at construction instead of on the first
            // completed line.
            if (logger == null)
            {
                throw new ArgumentNullException("logger");
            }

            this.logger = logger;
            this.level = level;
        }

        #endregion

        #region override

        /// <summary>
        /// write a character to the stream
        /// </summary>
        /// <param name="value">value</param>
        public override void Write(char value)
        {
            // Routing through the char[] overload keeps one lock and one newline check. With a
            // two-character NewLine, a single char is shorter than NewLine and never completes a
            // line on its own.
            this.Write(new[] { value }, 0, 1);
        }

        /// <summary>
        /// write a string to the stream
        /// </summary>
        /// <param name="value">string</param>
        public override void Write(string value)
        {
            // A null string writes nothing and logs nothing.
            if (value == null)
            {
                return;
            }

            this.Write(value.ToCharArray(), 0, value.Length);
        }

        /// <summary>
        /// writes a subarray of characters to the stream
        /// </summary>
        /// <param name="buffer">data source</param>
        /// <param name="index">start position</param>
        /// <param name="count">number of characters to write</param>
        public override void Write(char[] buffer, int index, int count)
        {
            string message = null;
            lock (this.writeLock)
            {
                bool endWithNewLine = false;

                // Only the tail of this one chunk is compared with NewLine, so a newline split
                // across two calls does not end a line.
                if (count >= this.NewLine.Length)
                {
                    var newLineArray = new char[this.NewLine.Length];
                    Array.Copy(buffer, index + count - this.NewLine.Length, newLineArray, 0, this.NewLine.Length);
                    endWithNewLine = this.NewLine.SequenceEqual(newLineArray);
                }

                if (endWithNewLine)
                {
                    base.Write(buffer, index, count - this.NewLine.Length);           // remove last newline characters
                    // The logged text is the whole buffer, including earlier writes that had no
                    // newline. Clearing the buffer starts the next line empty.
                    message = this.GetStringBuilder().ToString();
                    this.GetStringBuilder().Clear();
                }
                else
                {
                    base.Write(buffer, index, count);
                }
            }

            // The logger is called after the lock is released, so the lock covers only buffer
            // changes.
            if (message != null)
            {
                this.logger.Log(this.level, message);
            }
        }

        #endregion
    }
}
