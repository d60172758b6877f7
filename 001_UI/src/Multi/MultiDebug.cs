/*
 * Each frame, writes LatencyInfoRequestHandler.CurrentRtt into a UI label as text.
 */
using ClientNetworkLayer.Requests.Handlers;
using Core;
using UnityEngine;
using UnityEngine.UI;

namespace Multi
{
    public class MultiDebug : CoreBehaviour
    {
        [SerializeField]
        private Text _rttLabel;

        private void Update()
        {
            _rttLabel.text = LatencyInfoRequestHandler.CurrentRtt.ToString();
        }
    }
}
