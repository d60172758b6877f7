/*
 * Its one handler has the (object, EventArgs) shape, so it can subscribe to EventHandler events.
 */
using System;

namespace Multi
{
    public interface ITopTeamRotator
    {
        void OnTopTeamRotateEvent(object sender, EventArgs arg);
    }
}
