/*
 * Runs a recipe round for the logic engine. GetCurrentIngredient picks one of three ingredients at
 * random and reports its name, registerRecipeOutcomes stores the callback that later gets
 * "Correct" or "Wrong", and restartReceiving opens the target to ingredients.
 * attemptToAddIngredient, called from the KeikoRecipe perks, answers only while receiving.
 * ExplodeBad and ExplodeGood close receiving and play their explosion before reporting "Done".
 * currentIngredient is static, so every enabler shares one ingredient.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[LogicEngineClass]
public class KeikoRecipeEnablerScript : PerkScript
{
	public enum KeikoIngredients
	{
		Egg,
		Chocolate,
		Strawberry
	}

	private LEBCallMethod.MessageCallback myCallback;

	private bool receiving;

	public static KeikoIngredients currentIngredient;

	private bool solvedIngredient;

	/// <summary>
	/// Returns true only for a match while receiving. A closed target returns false without
	/// touching the easing or the callback. Because myCallback is called directly,
	/// registerRecipeOutcomes must have run first.
	/// </summary>
	public bool attemptToAddIngredient(KeikoIngredients disablerType)
	{
		if (!receiving)
		{
			return false;
		}
		LEBKeikoDelay.removeKeikoWaitEasing();
		if (currentIngredient == disablerType)
		{
			myCallback("Correct", null);
			return true;
		}
		myCallback("Wrong", null);
		return false;
	}

	[LogicEngineMethod(typeof(void), new string[] { "Done" })]
	public void ExplodeBad(LEBCallMethod.MessageCallback callback)
	{
		receiving = false;
		int damage = Mathf.RoundToInt(0.2f * characterController.skillPower);
		int stun = 101;
		ExplosionBehaviour explosion = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/Explosion", base.transform.position, Quaternion.identity, null).gameObject.GetComponent<ExplosionBehaviour>();
		List<ObjectController> ignoredControllers = new List<ObjectController>();
		ignoredControllers.Add(characterController.objectController);
		explosion.setupExplosionParameters(damage, stun, string.Empty, ExplosionBehaviour.AreaOfEffect.Large, ExplosionBehaviour.ExplosionType.Magic, 5, characterController, characterController.connector.gameUnit, null, ignoredControllers, false);
		callback("Done", null);
	}

	[LogicEngineMethod(typeof(void), new string[] { "Done" })]
	public void ExplodeGood(LEBCallMethod.MessageCallback callback)
	{
		receiving = false;
		SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/ExplosionShockwaveAir", base.transform.position + new Vector3(0f, 0.1f, 0f), Quaternion.Euler(90f, 0f, UnityEngine.Random.Range(0, 360)), null).GetComponent<ExplosionAreaTween>().setRadius(3f);
		callback("Done", null);
	}

	[LogicEngineMethod(typeof(void), new string[] { "Egg", "Choco", "Straw" })]
	public void GetCurrentIngredient(LEBCallMethod.MessageCallback callback)
	{
		// The integer Range(0, 3) gives 0, 1 or 2, which map in order to Egg, Chocolate and
		// Strawberry.
		currentIngredient = (KeikoIngredients)UnityEngine.Random.Range(0, 3);
		switch (currentIngredient)
		{
		case KeikoIngredients.Egg:
			callback("Egg", null);
			break;
		case KeikoIngredients.Chocolate:
			callback("Choco", null);
			break;
		case KeikoIngredients.Strawberry:
			callback("Straw", null);
			break;
		}
	}

	[LogicEngineMethod(typeof(void), new string[] { "Correct", "Wrong" })]
	public void registerRecipeOutcomes(LEBCallMethod.MessageCallback callback)
	{
		myCallback = callback;
	}

	[LogicEngineMethod(typeof(void), new string[] { "Done" })]
	public void restartReceiving(LEBCallMethod.MessageCallback callback)
	{
		receiving = true;
		callback("Done", null);
	}
}
