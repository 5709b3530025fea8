using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A position on a game board that a player can stand on, with the points around it where helpers
/// line up to shoot, keyed by slot (negative slots on one side, positive on the other).
/// </summary>
public class GameBoardPosition : MonoBehaviour
{
	public Dictionary<int, Transform> shootingSlots = new Dictionary<int, Transform>();
}
