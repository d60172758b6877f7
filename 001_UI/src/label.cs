using UnityEngine;


public class label : MonoBehaviour
{
    void Awake()
    {
        // Awake runs once on load, replacing this object's Text with a fixed string.
        gameObject.GetComponent<UnityEngine.UI.Text>().text = "2.0.12";
    }
    
}
