/*
 * Replaces the stadium mesh's main texture with the one for the stadium stored in the loaded
 * game's result. The load event is subscribed only when the scene was opened with parameters;
 * otherwise the material keeps its texture.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class StadiumMaterial : EventsBase
{

    // Elements
    private MeshRenderer vrcStadiumRenderer;

    // Use this for initialization
    void Awake()
    {
        vrcStadiumRenderer = GetComponent<MeshRenderer>();

        if (SceneLoader.HasParams())
        {
            Pr_EventsManager.Ev_GameWasLoaded += OnGameWasLoaded;
        }
    }

    private void OnGameWasLoaded(GameRules vrpRules)
    {
        SetStadiumTexture(vrpRules.Pr_SavedGame.Pr_Result.Pr_StadiumId);
    }

    private void SetStadiumTexture(int vrpStadiumMaterialId)
    {
        vrcStadiumRenderer.material.SetTexture("_MainTex", UnityEngine.Resources.Load<Texture>(Constants.GetStadiumBigImagePath(vrpStadiumMaterialId)));
    }
}
