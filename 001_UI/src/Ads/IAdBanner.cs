/*
 * Contract for a banner ad that can be loaded, shown, hidden and destroyed, and that raises events
 * when it is shown, opened or hidden.
 */
using System;

namespace Ads
{
    public interface IAdBanner
    {
        bool IsLoaded { get; }

        event EventHandler<EventArgs> OnAdShownEvent;

        event EventHandler<EventArgs> OnAdOpeningEvent;

        event EventHandler<EventArgs> OnAdHideEvent;

        void Load(bool showIfLoaded);

        void Destroy();

        void Show();

        void Hide();
    }
}
