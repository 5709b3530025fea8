/*
 * When the character takes damage from a named dealer while it has a champion zombie, a
 * "ChampJelly" gets spores. If the dealer controls a ChampJelly, that jelly is spored, or killed
 * instantly by the champion if it is already spored. Otherwise, the champion's ChampJelly eye pig
 * nearest the sound listener is spored. In either spore case, a champion that is itself in spores
 * status gets that jelly as its eye's boostedCharacter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DarkTonic.MasterAudio;
using UnityEngine;

public class PJDuckScript : PerkScript
{
	private void Start()
	{
		characterController.damageReceiver.onDamageDealt += killChampJelly;
	}

	private void killChampJelly(int damage, int stunnedTime, string element, int kind, string dealerName, CharacterController trueDealer)
	{
		// Damage without a controller or without a dealer name never spores anything.
		if (characterController.controller == null || StringExt.IsNullOrEmpty(dealerName))
		{
			return;
		}
		ObjectController championZombie = characterController.controller.championZombie;
		if (!(championZombie != null))
		{
			return;
		}
		EyeBehaviour component = championZombie.GetComponent<EyeBehaviour>();
		CharacterController champJelly = trueDealer.controlledCharacters.FirstOrDefault((CharacterController cc) => cc.characterId == "ChampJelly");
		if (champJelly != null)
		{
			EyeBehaviour component2 = champJelly.myTransform.GetComponent<EyeBehaviour>();
			// A jelly already in spores status is killed instead of spored again, so a second hit
			// finishes it.
			if (component2.status != EyeBehaviour.EyeStatus.spores)
			{
				newAddParticle("ChampGreenSeeds", champJelly.myTransform.position, new Vector3(-90f, 0f, 0f), champJelly.transform);
				if (component.status == EyeBehaviour.EyeStatus.spores)
				{
					EyeBehaviour eyeBehaviour = championZombie.connector.gameEye as EyeBehaviour;
					eyeBehaviour.boostedCharacter = champJelly;
				}
				component2.setSpores();
				EvilAudioManager.Self.PlaySFX2D("jellyOfDeput");
			}
			else
			{
				newAddParticle("ChampGreenSeedsOnHurt", champJelly.myTransform.position, new Vector3(-90f, 0f, 0f), champJelly.transform);
				champJelly.damageReceiver.forceKill(0, new string[2] { "Source", "M0e" }, championZombie.controller, "instant-boost");
			}
		}
		else
		{
			CharacterController characterController2 = championZombie.controller;
			List<CharacterController> sortableCharacters = new List<CharacterController>();
			characterController2.eyePigs.ForEach(delegate(CharacterController e)
			{
				if (!(e == null) && e.Character.CharacterName == "ChampJelly")
				{
					sortableCharacters.Add(e);
				}
			});
			// After sorting, index 0 is the candidate nearest the sound listener, and only that
			// one is spored.
			Sort(sortableCharacters);
			if (sortableCharacters.Count > 0)
			{
				// In this branch the seed particles spawn on this character rather than on the
				// jelly.
				newAddParticle("ChampGreenSeeds", characterController.myTransform.position, new Vector3(-90f, 0f, 0f), characterController.transform);
				if (component.status == EyeBehaviour.EyeStatus.spores)
				{
					EyeBehaviour eyeBehaviour2 = championZombie.connector.gameEye as EyeBehaviour;
					eyeBehaviour2.boostedCharacter = sortableCharacters[0];
				}
				EyeBehaviour component3 = sortableCharacters[0].transform.GetComponent<EyeBehaviour>();
				component3.setSpores();
				EvilAudioManager.Self.PlaySFX2D("jellyOfDeput");
			}
		}
	}

	private void Sort(List<CharacterController> sortableCharacters)
	{
		// Orders nearest first. For example, distances 3 and 5 give 3.CompareTo(5) < 0, so a comes
		// before b, while equal distances return 0.
		sortableCharacters.Sort(delegate(CharacterController a, CharacterController b)
		{
			float num = Vector3.Distance(MasterAudio.SoundListenerPosition, a.myTransform.position);
			float num2 = Vector3.Distance(MasterAudio.SoundListenerPosition, b.myTransform.position);
			return (!(num == num2)) ? num.CompareTo(num2) : 0;
		});
	}

	private GameObject newAddParticle(string _path, Vector3 _position, Vector3 _rotation, Transform _parent)
	{
		GameObject result = SceneManager.Self.NewAddGamePrefab("StaticObjects/Effects/" + _path, _position, Quaternion.Euler(_rotation), _parent);
		// Setting the parent again after the spawn makes the particle follow _parent.
		result.gameObject.transform.parent = _parent;
		return result;
	}

	private void OnDestroy()
	{
		characterController.damageReceiver.onDamageDealt -= killChampJelly;
	}
}
