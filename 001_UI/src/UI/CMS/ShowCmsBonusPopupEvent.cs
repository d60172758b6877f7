/*
 * An immutable game event that hands a Firebase DataSnapshot to whatever shows the CMS bonus
 * popup.
 */
using Core.InternalCommunication;
using Firebase.Database;

namespace UI.CMS
{
    public class ShowCmsBonusPopupEvent : CoreGameEvent
    {
        public DataSnapshot SnapShot { get; }

        public ShowCmsBonusPopupEvent(DataSnapshot snapShot)
        {
            SnapShot = snapShot;
        }
    }
}
