/*
 * Event data holding only a settable byte array, without error or cancellation fields.
 */
using System;

public class DownloadProgressCompletedEventArgs : EventArgs
{
    public DownloadProgressCompletedEventArgs()
    {

    }

    public byte [] DataArray { get; set; }
}
