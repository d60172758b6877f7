/*
 * Event arguments carrying a single read-only message string, set once in the constructor.
 */
using System;

namespace Ads
{
    public class AdBannerFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; }

        public AdBannerFailedToLoadEventArgs(string message)
        {
            Message = message;
        }
    }
}
