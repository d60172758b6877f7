/*
 * Back navigation: a hardware back callback shaped like an EventHandler, a CanGoBack check and
 * OnGoBack.
 */
using System;

namespace UI
{
    public interface ISceneGoBack
    {
        void OnHardwareBackButtonClicked(object sender, EventArgs arg);

        bool CanGoBack { get; }

        void OnGoBack();
    }
}
