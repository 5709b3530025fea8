using UnityEngine;

using System.Xml.Serialization;
using System.Collections.Generic;
using System;

public class GameUnit : IMessageReceiver
{
	/// <summary>Stat groups (RpgStatsMap codes) of an item, as the loot system names them.</summary>
	public enum StatGroupIndicesEnum
	{
		objectStats = RpgStatsMap.Info,
		level = RpgStatsMap.Fixed,
		actions = RpgStatsMap.Action
	}

	/// <summary>Stat groups (RpgStatsMap codes) of equipment and food.</summary>
	public static class Category
	{
		/// <summary>The item's fixed stats, which its wielder's actions read.</summary>
		public const int Item = RpgStatsMap.Fixed;
		/// <summary>The eating stats of food.</summary>
		public const int CompoundItemProperties = RpgStatsMap.Eat;
	}

	/// <summary>Stats (RpgStatsMap codes) in Category.Item.</summary>
	public static class Items
	{
		/// <summary>"CharacterAction" + it is the class of the item's action.</summary>
		public const int ItemActionType = RpgStatsMap.action;
		public const int PerksToApply = RpgStatsMap.PerksToApply;
		public const int ItemSet = RpgStatsMap.itemSet;
		public const int Element = RpgStatsMap.element;
	}

	/// <summary>Stats (RpgStatsMap codes) in Category.CompoundItemProperties.</summary>
	public static class ItemProperties
	{
		public const int CompoundFeedingPoints = RpgStatsMap.feedingPoints;
		public const int CompoundPerksToApply = RpgStatsMap.onEatPerks;
	}

	/// <summary>Other stats (RpgStatsMap codes) in Category.Item.</summary>
	public static class CompoundExtras
	{
		/// <summary>The drop preset the unit drops, as LootSystem's Sartorias.Target.lootHash.</summary>
		public const int LootTableReference = RpgStatsMap.dropLootCategory;
	}

	/// <summary>
	/// The stat tiers perks modify: tier-0 stats are computed first, and each tier above is
	/// computed on top of the one below.
	/// </summary>
	public enum BaseEffectValues
	{
		NORMAL_PRIORITY = RpgStatsMap.StatsTier0
	}

	public GameUnit ()
	{
	}

	public GameUnit (string unitID, string prefab, string rpg)
	{
		this.gameUnitName = unitID;
		this.prefabName = prefab;
		this.rpgUnitName = rpg;
	}

	public string gameUnitLogicID;
	public string gameUnitLabel;
	public bool overrideDefaultAI;

	public string gameUnitName;
	public string prefabName;
	public string rpgUnitName;
	public RPGUnit rpgUnit;
	public bool loadedFromSavedata;

	//runtime data

	[XmlIgnoreAttribute]
	public bool save=true;

	[XmlIgnoreAttribute]
	public GameObject gameObject;

	[XmlIgnoreAttribute]
	public GameUnitConnector connector;

	//myself
	protected int communicationID;

	/// <summary>
	/// Reads the tier from stat group 7, entry 143 of the computed stats.
	/// </summary>
	public int tier {
		get {
			return this[7][143].asInt;
		}
	}

	public string prefix {
		get { return rpgUnit.prefix; }
	}

	public string suffix {
		get { return rpgUnit.suffix; }
	}

	public string trait {
		get { return rpgUnit.trait; }
	}

	public int magicLevel {
		get { return rpgUnit.magicLevel; }
	}

	//generic tags used for grouping
	private HashSet<string> myTags=new HashSet<string>();

	public void setID(int id) {
		this.communicationID = id;
	}

	public int getID() {
		return this.communicationID;
	}

	public void onMessageReceived(MDMessage message) {
		if (connector!=null)
			connector.onMessageReceived (message);
	}

	public GameUnit cloneAndFill(GameObject obj=null) {

		// The blueprint is never bound to a scene object; each clone gets its own RPGUnit
		// initialised from the blueprint's rpg name.
		GameUnit gunit = new GameUnit (this.gameUnitName,this.prefabName,this.rpgUnitName);
		gunit.rpgUnit = new RPGUnit();
		gunit.rpgUnit.init (this.rpgUnitName);

		// With no object given, the prefab is loaded from the game units path and instantiated.
		if (obj==null) {
			gunit.gameObject = ResourceManager.loadAndInstantiateGameObject (GameOptions.Self.gameUnitsPath + this.prefabName, true);

			// In the editor the prefab's own GameUnitAutoInit is removed at once, since its Update
			// would otherwise build a second unit on this object.
			if (EditorGui.singletonExists) {
				GameUnitAutoInit gameUnitAutoInit = gunit.gameObject.GetComponent<GameUnitAutoInit> ();

				if (gameUnitAutoInit != null) {
					MonoBehaviour.DestroyImmediate (gameUnitAutoInit);
				}
			}
		} else {
			gunit.gameObject = obj;
		}

		//the connector must be setted after game unit because it initializes the RPGUnit via MessageDispatcher
		gunit.connector = gunit.gameObject.AddComponent<GameUnitConnector> ();
		gunit.connector.gameUnit = gunit;
		gunit.rpgUnit.parentGameUnit = gunit;

		return gunit;
	}

	//load from factory
	public GameUnit cloneEmpty() {
		GameUnit gunit = new GameUnit (this.gameUnitName,this.prefabName,this.rpgUnitName);
		gunit.rpgUnit = new RPGUnit ();
		gunit.rpgUnit.init (this.rpgUnitName);

		MessageDispatcher.registerReceiver (gunit);
		
		return gunit;
	}

	public void lateUpdate() {
		if (rpgUnit!=null)
			rpgUnit.lateUpdate ();
	}

	public bool checkStat(int groupID, int ID) {
		return rpgUnit.checkStat (groupID, ID);
	}

	public bool checkStatGroup(int groupID) {
		return rpgUnit.checkStatGroup (groupID);
	}

	public TorletraStatGroup this [int key]  {
		get { 

			// Every stat lookup through the indexer returns null when no RPGUnit is attached, so
			// chained lookups like this[7][143] would throw.
			if (rpgUnit==null) {
				EvilLogger.log("No RPGUnit attached, check it! (game unit: " + "" + gameUnitName + " )", LogMode.error);
				return null;
			}
			
			return rpgUnit.computedStats [key];
		}
	}

	//
	//Perks handling for GameUnit just forward everything to the RPGUnit attribute
	//
	public Perk addPerk(string perkName,  GameUnit perkOriginGameUnit=null) {
        if (perkOriginGameUnit != null)
            return rpgUnit.addPerk(perkName, perkOriginGameUnit.rpgUnit);
        else
            return rpgUnit.addPerk(perkName, null);
	}

	public void removePerk(string perkName, bool ignoreUniquesMultiplicity=false) {
		rpgUnit.removePerk (perkName, ignoreUniquesMultiplicity);
	}

	public void addSharedPerk(Perk perk) {
		rpgUnit.addSharedPerk (perk);
	}

	public void removeSharedPerk(Perk perk) {
		rpgUnit.removeSharedPerk (perk);
	}

	public void removeAllPerksWithTag(string tag) {
		rpgUnit.removeAllPerksWithTag (tag);
	}

	public Perk[] getAllPerksWithTag(string tag) {
		return rpgUnit.getAllPerksWithTag (tag);
	}

	public Perk[] getAllPerks() {
		return rpgUnit.getAllPerks ();
	}

	public Perk getPerk(string perkType) {
		return rpgUnit.getPerk (perkType);
	}

	public bool hasPerk(string perkType) {
		return rpgUnit.hasPerk (perkType);
	}

	public void refillPooledStatToMax(int statName) {
		rpgUnit.refillPooledStatToMax (statName);
	}

	public void emptyPooledStatToZero(int statName) {
		rpgUnit.emptyPooledStatToZero (statName);
	}

	public void tag(string tag)
	{
		// Tags are a set; adding an existing tag, or removing a missing one, does nothing. The
		// message dispatcher keeps them too, for messages sent to a group of tags.
		if (!myTags.Contains(tag))
			myTags.Add(tag);
		MessageDispatcher.tagReceiver(this, tag);
	}

	public void untag(string tag)
	{
		myTags.Remove(tag);
		MessageDispatcher.untagReceiver(this, tag);
	}

	public bool isTagged(string tag) {
		return myTags.Contains(tag);
	}

	//AI HANDLING
	public void setLogic(string ainame, bool paused=true) {

		if (this.connector!=null) {
			connector.loadAI (ainame, paused);
		}
		else {
			Debug.Log("No connector found");
		}
	}
}
