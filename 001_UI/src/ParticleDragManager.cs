/*
 * Lets the player drag this object with the mouse or a finger, and passes its position to every
 * active TrailShadowEffect each frame. The drag point is clamped horizontally to the screen and
 * vertically to the space between the two boundary objects. The effects start on the first
 * in-bounds drag after a press. On release the effect objects are hidden, the hint text is shown
 * again, and the object is moved off to (-100, 0, 0) in LateUpdate.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ParticleDragManager : MonoBehaviour
{

    /// <summary>
    /// Entries are switched on by setting IsActive; the preview scene manager enables the chosen
    /// one.
    /// </summary>
    public List<TrailShadowEffect> Effects;
    public GameObject BottomBoundaryObject;
    public GameObject TopBoundaryObject;
    public Text UserInfo;

    private Vector3 screenPoint;
    private Vector3 offset;
    private Vector3 vrcPreviousPosition;
    private bool vrcMouseIsUp;
    private bool vrcMouseIsDown;

    private string vrcCurrentCollider;


    /// <summary>
    /// The reset is left to LateUpdate so the Update of the release frame still passes the last
    /// drag position to the effects.
    /// </summary>
    private void LateUpdate()
    {
        if (vrcMouseIsUp)
        {
            vrcMouseIsUp = false;
            transform.position = new Vector3(-100f, 0f, 0f);
        }
    }

    void OnMouseDown()
    {
        screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
        // The offset between the object and the cursor at the object's depth keeps the object from
        // jumping to the cursor when a drag starts.
        offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));

        // Called at once so the press itself applies the clamping and can already start the
        // effects.
        OnMouseDrag();

        vrcPreviousPosition = transform.position;

        vrcMouseIsDown = true;
    }

    void OnMouseUp()
    {
        UserInfo.gameObject.SetActive(true);
        if (Effects != null)
        {
            vrcMouseIsUp = true;

            List<TrailShadowEffect> vrlEffect = Effects.FindAll(x => x.IsActive == true);
            if (vrlEffect != null)
            {
                foreach (var item in vrlEffect)
                {
                    item.TrailShadowManager.gameObject.SetActive(false);
                }   
            }    
        }
    }
    void OnMouseDrag()
    {
        Vector3 curScreenPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z) + offset;

        // Top bound is the lower edge of the top object: a y of 1800 with a height of 200 gives
        // 1700. The bottom bound is the upper edge of the bottom object.
        float vrlTopBound = TopBoundaryObject.transform.position.y - (TopBoundaryObject.transform as RectTransform).rect.height / 2;
        float vrlBottomBound = BottomBoundaryObject.transform.position.y + (BottomBoundaryObject.transform as RectTransform).rect.height / 2;

        bool vrlIsOutOfBoundry = false;

        if (curScreenPoint.x < 0f)
        {
            curScreenPoint.x = 0;
            vrlIsOutOfBoundry = true;
        }
        else if (curScreenPoint.x > Screen.width)
        {
            curScreenPoint.x = Screen.width;
            vrlIsOutOfBoundry = true;
        }

        if (curScreenPoint.y > vrlTopBound)
        {
            curScreenPoint.y = vrlTopBound;
            vrlIsOutOfBoundry = true;
        }
        else if (curScreenPoint.y < vrlBottomBound)
        {
            curScreenPoint.y = vrlBottomBound;
            vrlIsOutOfBoundry = true;
        }

        // vrcMouseIsDown makes the effects start only once per press, and only when the point
        // needed no clamping.
        if (vrcMouseIsDown && vrlIsOutOfBoundry == false)
        {
            UserInfo.gameObject.SetActive(false);
            vrcMouseIsDown = false;
            if (Effects != null)
            {
                List<TrailShadowEffect> vrlEffect = Effects.FindAll(x => x.IsActive == true);
                if (vrlEffect != null)
                {
                    foreach (var item in vrlEffect)
                    {
                        // Each active effect is woken before Play is called.
                        item.TrailShadowManager.WakeUp();
                        item.TrailShadowManager.Play();
                    }
                }
            }
        }

        Vector3 curPosition = Camera.main.ScreenToWorldPoint(curScreenPoint);
        transform.position = curPosition;
    }


    void Update()
    {
        if (Effects != null)
        {
            // Runs every frame, including when no drag is in progress, so the effects also receive
            // the parked position after a release.
            List<TrailShadowEffect> vrlEffect = Effects.FindAll(x => x.IsActive == true);
            if (vrlEffect != null)
            {
                foreach (var item in vrlEffect)
                {
                    item.TrailShadowManager.OnPositionChanged(transform.position);
                }
            }
        }
    }
  
}
