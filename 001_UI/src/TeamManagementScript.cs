using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds only the management bar label; it has no logic.
/// </summary>
public class TeamManagementScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}

    public Text ManagementBarText;
}
