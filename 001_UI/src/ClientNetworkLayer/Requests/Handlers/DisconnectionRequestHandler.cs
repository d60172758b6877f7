/*
 * Reacts to a server Disconnection message by returning to the main menu, telling the user, and
 * closing the network client. The payload is never read.
 */
using ClientNetworkLayer.Logic;
using ClientNetworkLayer.Types;
using Core;
using Core.Attributes;
using Core.DI;
using Core.InternalCommunication;
using Development.Logging;
using CommonNetworkLayer.Types;
using UnityEngine.SceneManagement;
using UI;
using UI.Popups;
using VolleyballChampionshipsMultiCommonTypes;

namespace ClientNetworkLayer.Requests.Handlers
{
  [RequestHandler(NetworkRequestId.Disconnection)]
  [CoreRegister]
  public class DisconnectionRequestHandler : ClientRequestHandler
  {
    public DisconnectionRequestHandler(CoreMainThreadActionsQueue mainThreadActionsQueue,
      OutgoingClientRequestsQueue outgoingClientRequests) : base(mainThreadActionsQueue, outgoingClientRequests)
    {
    }

    public override void Handle(ref NetworkRequest request)
    {
      CoreLogger.Log(this, "Handing disconnection request.", LogLevel.Debug);
      // Two separate actions are queued, first the scene change to MainMenu and then the popup.
      MainThreadActionsQueue.Enqueue(() =>
      {
        CoreGameEventsManager.Publish(this,
          new SceneChangeEvent(SceneName.MainMenu));
      });
      MainThreadActionsQueue.Enqueue(() =>
      {
        // The popup uses PopupOptions.Positive with a fixed title and text.
        CoreGameEventsManager.Publish(this,
          new ShowPopupEvent(PopupOptions.Positive, "Disconnected",
            "Server disconnected"));
      });
      // Close runs right away inside Handle, not through the queue, so the connection closes
      // before the queued scene change and popup have necessarily run.
      God.PrayFor<INetworkClientWorker>().Close();
    }
  }
}
