/*
 * An immutable game event carrying a Firebase DataSnapshot and a ForceUpdate flag, both fixed at
 * construction, for the CMS message popup.
 */
using Core.InternalCommunication;
using Firebase.Database;

namespace UI.CMS
{
    public class ShowCmsMsgPopupEvent : CoreGameEvent
    {
        public DataSnapshot SnapShot { get; }

        public bool ForceUpdate { get; }

        public ShowCmsMsgPopupEvent(DataSnapshot snapShot, bool forceUpdate)
        {
            SnapShot = snapShot;
            ForceUpdate = forceUpdate;
        }
    }
}
