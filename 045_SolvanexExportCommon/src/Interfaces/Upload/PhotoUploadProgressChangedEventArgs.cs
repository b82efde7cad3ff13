/*
 * Progress arguments for a photo upload. The base percentage is bytesSent*100/totalBytesToSend in
 * integer math, e.g. 512 of 2048 bytes gives 25. A zero total throws DivideByZeroException.
 */
using System.ComponentModel;

namespace Solvanex.Export.Common.Interfaces.Upload
{
    public class PhotoUploadProgressChangedEventArgs : ProgressChangedEventArgs
    {
        public PhotoUploadProgressChangedEventArgs(long bytesSent, long totalBytesToSend) 
            : base((int)(bytesSent * 100 / totalBytesToSend), null)
        {
            this.BytesSent = bytesSent;
            this.TotalBytesToSend = totalBytesToSend;
        }
        
        public long BytesSent { get; private set; }
        public long TotalBytesToSend { get; private set; }        
    }
}
