/*
 * Switches on extra scene objects, chosen per stadium, once a saved game has loaded. The
 * stadium-to-objects lists are filled in the Inspector. Awake subscribes to the game-loaded event
 * only when the scene loader has parameters. The handler maps the saved result's numeric stadium
 * ID to a stadium name and activates that name's objects.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Serializable, so that lists of these pairs can be edited in the Inspector.
/// </summary>
[System.Serializable]
public class DetailedObjectsForStadium
{
	public En_StadiumName StadiumName;
	public List<GameObject> DetailedObjects;
}

public class DetailedObjectsManager : EventsBase {

	public List<DetailedObjectsForStadium> DetailedObjectsForStadium;

	void Awake()
	{
		if (SceneLoader.HasParams())
		{
			Pr_EventsManager.Ev_GameWasLoaded += OnGameWasLoaded;
		}
	}

	private void OnGameWasLoaded(GameRules vrpRules)
	{
		// IDs 1 to 10 each map to one stadium. Any other ID matches no case and activates nothing.
		switch (vrpRules.Pr_SavedGame.Pr_Result.Pr_StadiumId)
		{
			case 1:
			ActivateDetailedObjectsForStadium(En_StadiumName.GDAŃSK);
			break;
			case 2:
			ActivateDetailedObjectsForStadium(En_StadiumName.SZCZECIN);
			break;
			case 3:
			ActivateDetailedObjectsForStadium(En_StadiumName.KRAKÓW);
			break;
			case 4:
			ActivateDetailedObjectsForStadium(En_StadiumName.KATOWICE);
			break;
			case 5:
			ActivateDetailedObjectsForStadium(En_StadiumName.WARSZAWA);
			break;
			case 6:
			ActivateDetailedObjectsForStadium(En_StadiumName.EURO_2117);
			break;
			case 7:
			ActivateDetailedObjectsForStadium(En_StadiumName.SIROCCO);
			break;
			case 9:
			ActivateDetailedObjectsForStadium(En_StadiumName.WC_2018);
			break;
			case 8:
			ActivateDetailedObjectsForStadium(En_StadiumName.PARK);
			break;
			case 10:
			ActivateDetailedObjectsForStadium(En_StadiumName.COPACABANA);
			break;
		}
	}

	private void ActivateDetailedObjectsForStadium(En_StadiumName vrpStadiumName)
	{
		if ((DetailedObjectsForStadium != null) && DetailedObjectsForStadium.Count > 0)
		{
			// Find returns the first entry with that name, so any later entries with the same name
			// are ignored.
			DetailedObjectsForStadium detailedObjectsForStadium = DetailedObjectsForStadium.Find(x => x.StadiumName == vrpStadiumName);
			if ((detailedObjectsForStadium != null) && (detailedObjectsForStadium.DetailedObjects != null) && detailedObjectsForStadium.DetailedObjects.Count > 0)
			{
				foreach (GameObject go in detailedObjectsForStadium.DetailedObjects)
				{
					// Objects are only ever activated here; nothing in this class deactivates
					// them.
					go.SetActive(true);
				}
			}
		}
	}
}
