/*
 * Hands each new touch to the touchable objects under it, unless the game is paused. For each
 * touch in its Began phase, it casts a ray straight down from the camera ray's origin through the
 * touch point. The ray reaches 300 units, hits only layer 31 and includes trigger colliders. Each
 * hit TouchUserInfo that accepts touches and holds none yet receives the touch.
 */
using UnityEngine;

public class TouchManager : EventsBase {
    public GameRules Pr_GameRules { get; internal set; }

    void Awake()
    {
        Pr_GameRules = FindObjectOfType<GameRules>();
    }

    void Update () {

        if(Pr_GameRules.Pr_GameIsPaused)
        {
            return;
        }

        // Only Began touches are handled here; later phases are followed by each TouchUserInfo in
        // its own Update.
        for (int i = 0; i < Input.touchCount; i++) {

            TouchPhase lvTouchPhase = Input.GetTouch(i).phase;

            if(lvTouchPhase == TouchPhase.Began)
            {
                GetTouchesCollider(Input.GetTouch(i));
            }
        }
	}

    private void GetTouchesCollider(Touch vrpTouch)
    {
        Ray lvRay = Camera.main.ScreenPointToRay(vrpTouch.position);
        const float lvcRayDistance = 300.0f;
        // Layer 31 is the layer every TouchUserInfo puts itself on in Awake.
        int lvLayerMask = LayerMask.GetMask(LayerMask.LayerToName(31));

        // Only the origin of the camera ray is used; the cast goes along Vector3.down, so objects
        // below that point are hit.
        RaycastHit[] lvaHit = Physics.RaycastAll(lvRay.origin, Vector3.down, lvcRayDistance, lvLayerMask, QueryTriggerInteraction.Collide);

        if(lvaHit != null && lvaHit.Length > 0)
        {
            foreach (RaycastHit lvHit in lvaHit)
            {
                TouchUserInfo lvInfo = lvHit.collider.GetComponent<TouchUserInfo>();

                if(lvInfo == null)
                {
                    continue;
                }

                bool lvIsTouchForOwner = lvInfo.IsTouchForCorrectUser();

                if(!lvIsTouchForOwner)
                {
                    continue;
                }

                // An object that already follows a finger keeps it, so a second finger on the same
                // object is ignored.
                if(!lvInfo.Pr_Touch.HasValue)
                {
                    lvInfo.Pr_Touch = vrpTouch;
                }
            }
        }
    }
}
