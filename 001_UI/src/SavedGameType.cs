using UnityEngine;
using stCommon.Silverlight.Serializer.Serializers;

/// <summary>
/// An empty type with no members.
/// </summary>
public class SavedGameType
{
}
