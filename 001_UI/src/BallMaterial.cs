/*
 * Textures the ball once a saved game finishes loading, using the ball id stored in its result;
 * nothing is subscribed when the scene was opened without parameters.
 */
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class BallMaterial : EventsBase
{
    private MeshRenderer vrcBallRenderer;

    private void Awake()
    {
        vrcBallRenderer = GetComponent<MeshRenderer>();
        if (SceneLoader.HasParams())
        {
            Pr_EventsManager.Ev_GameWasLoaded += OnGameWasLoaded;
        }
    }

    private void OnGameWasLoaded(GameRules vrpRules)
    {
        SetBallTexture(vrpRules.Pr_SavedGame.Pr_Result.Pr_BallId);
    }

    private void SetBallTexture(int vrpBallId)
    {
        // The texture path comes from the ball id and is loaded from Resources into the renderer's
        // material.
        vrcBallRenderer.material.SetTexture("_MainTex", UnityEngine.Resources.Load<Texture>(Constants.GetBallTexturePath(vrpBallId)));
    }
}
