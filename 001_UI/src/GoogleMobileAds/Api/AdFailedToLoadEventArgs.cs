/*
 * Event arguments holding one settable string message, with an empty parameterless constructor.
 */
using System;

namespace GoogleMobileAds.Api
{
    public class AdFailedToLoadEventArgs
        : EventArgs
    {
        public AdFailedToLoadEventArgs()
        {
        }

        public string Message
        {
            get;
            set;
        }
    }
}
