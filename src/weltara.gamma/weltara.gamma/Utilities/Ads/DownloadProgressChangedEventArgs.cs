/*
 * Event data pairing a double percentage with a byte array, both freely settable.
 */
using System;

public class DownloadProgressChangedEventArgs : EventArgs
{
    public DownloadProgressChangedEventArgs()
    {
    }

    public double Percentage { get; set; }

    public byte [] DataArray { get; set; }
}
