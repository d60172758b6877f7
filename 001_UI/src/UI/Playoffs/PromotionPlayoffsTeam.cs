/*
 * One team cell in the playoff grid. It shows the team's name in English or Polish, colours it by
 * whether it is the player's team, and loads the flag asynchronously from the "flags" asset
 * bundle.
 */
using System.Collections;
using Core;
using Core.Reflection;
using Localization;
using Resources;
using Resources.ResourcesManagement;
using UnityEngine;
using UnityEngine.UI;

namespace UI.Playoffs
{
    public class PromotionPlayoffsTeam : CoreBehaviour
    {
        [SerializeField]
        private Text _teamName;

        [SerializeField]
        private Image _teamFlag;
        
        [SerializeField]
        private Color _playerTeamColor;
        [SerializeField]
        private Color _otherTeamColor;

        [Dispose]
        SmartAsset<Sprite> _flagHolder;

        public void SetData(Saveable.TeamInfo teamInfo, bool isPlayerTeam, AssetBundleManager assetBundleManager)
        {
            // Any language other than English shows the Polish name.
            _teamName.text = LanguagesManager.CurrentLanguage == GameLanguage.ENG ? teamInfo.EnglishName : teamInfo.PolishName;
        
            // Name and colour are applied right away. The flag appears only when the coroutine's
            // load finishes.
            StartCoroutine(LoadFlag(teamInfo, assetBundleManager));

            _teamName.color = isPlayerTeam ? _playerTeamColor : _otherTeamColor;
        }

        private IEnumerator LoadFlag(Saveable.TeamInfo team, AssetBundleManager assetBundleManager)
        {
            yield return assetBundleManager.GetAssetFromBundleAsync<Sprite>("flags",
                team.FlagFileName, smart =>
                {
                    // The holder is kept in a field alongside the sprite taken from it.
                    _flagHolder = smart;
                    _teamFlag.sprite = smart.Value;
                });
        }
    }
}
