/*
 * Gives the marker's projector its own copy of the material, tinted with the owning player's
 * color, so the original material's color is left unchanged.
 */
using UnityEngine;

public class PlayerMarker : GenericGizmo
{
	private Material newPointerMaterial;

	public GameObject pointer;

	private Projector prj;

	private void Start()
	{
		prj = pointer.GetComponent<Projector>();
		if (newPointerMaterial == null)
		{
			newPointerMaterial = new Material(prj.material);
		}
		prj.material = newPointerMaterial;
		Color color = GameOptions.Self.playerColors[ownedByPlayer.playerNumber];
		newPointerMaterial.SetColor(GameOptions.shaderPropertyId_Color, color);
	}
}
