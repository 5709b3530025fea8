using UnityEngine;
using System.Collections.Generic;

public enum MasterTag {
	doorMechanism,
	equipment,
	throwable,
	npc,
}

//clase que representa un instanciador de randomizers que usa los Metadata definidos en GUMetadata.cs (Game Unit Metadata)
public class GameUnitCategorizer{
	/*-------------- game unit metadata ---------------*/ 

	/*-------------- attributos estaticos -------------*/ 
	//conjunto de sets de juego por tier, Clave : tier, Value : Set de game units
	//como las tags pueden variar en cantidad, es mejor guardar los GUs como un conjunto con un valor de rarity
	//dependiendo de la tier internalizada en su metadato interno
	public static Dictionary<int, GUSet> setsByTier = new Dictionary<int, GUSet>();

	//conjunto de sets guardados hasheados usando combinaciones tag_string, Clave : tagString, Value : Set de game unit
	public static Dictionary<string, GUSet> setsCache = new Dictionary<string, GUSet>();

	//guarda los enumerables de las tags, para poder hacer dropdowns centralizados 
	//(pierde puntos si lo que se compara se escribe con mayusculas, triple la cantidad de entradas en la lista)
	public static HashSet<string> linearTags = new HashSet<string>();

	//tags obtenidas del .prefab, originalmente parte del desarrollo de linear tags, pero en la práctica no sirvió de nada
	//no quise siquiera eliminarlo completamente por si la suerte quisiera que despues lo necesite en un futuro post actualizacion que dejo este trabajo lo suficientemente listo
	public static HashSet<string> linearPackPresets = new HashSet<string>();

	//conjunto de listas de strings, no ocupado en esta parte del proyecto, pero podria servir como tabla de consultas de qué tipo de tags estan involucradas
	//con proyectiles definidos de primitivas, es posible siquiera que no sirva
	public static Dictionary<string,List<string>> listByTags = new Dictionary<string, List<string>>();

	// esto se usa para registrar los Affix Modifiers
	public static Dictionary<string, AffixModifier> allAffixModifiers = new Dictionary<string, AffixModifier>();


	//constructor
	public GameUnitCategorizer (){
	}
	
	/// <summary>
	/// arbol constante de decision en la rama de mastertag
	/// 
	/// Obtiene el masterTag de los tags del GUMetadata cuyos tags llegan como un array de strings
	/// </summary>
	/// 
	/// <param name="tags">Strings.</param>
	public static MasterTag getMasterTag(string[] tags)
	{
		// Order sets priority: the first tag in the array that matches anything wins, and if none
		// match the result is throwable.
		foreach (string key in tags) {
			if (key == "npc") {
				return MasterTag.npc;
			}
			if (key == "equipment" || key == "uniqueEquipment") {
				return MasterTag.equipment;
			}
			if (key == "doorOpener") {
				return MasterTag.doorMechanism;
			}

		}

		return MasterTag.throwable;
	}


	/// <summary>
	/// arbol constante de decision en la rama de mastertag
	/// 
	/// obtiene el masterTag de las tag del GUMetadata cuya tag llega en una cadena de strings separado por ","
	/// </summary>
	/// 
	/// <param name="tags">Strings.</param>
	public static MasterTag getMasterTag(string tags)
	{

		// Substring tests, so any tag containing "npc" counts, and npc is checked before equipment
		// and door tags however they are ordered in the string.
		if (tags.Contains ("npc"))
		{
			return MasterTag.npc;
		}
		if(tags.Contains("equipment") || tags.Contains("uniqueEquipment"))
		{
			return MasterTag.equipment;
		}
		if (tags.Contains ("doorOpener"))
		{
			return MasterTag.doorMechanism;
		}

		return MasterTag.throwable;
	}

	/// <summary>
	/// Registers the object
	/// 
	/// registro de un game unit en el sistema de generacion mediante probabilidad con pesos
	/// </summary>
	/// 
	public static void register(string id, string tags, float rarity, int tier){
		GUMetadata GU = new GUMetadata(id, tags, rarity, tier);
		// The set stores trimmed tags, so the central tag list is trimmed the same way to match
		// them.
		foreach(string tag in tags.Split(',')){
			string limpio = tag.Trim();
			if(!linearTags.Contains(limpio)){
				linearTags.Add(limpio);
			}
		}
		
		GUSet set;
		if(!setsByTier.TryGetValue(tier, out set)){
			GUSet newSet = new GUSet();
			setsByTier[tier] = newSet;
			set = newSet;
		}
		// Units are only added to the set for their own tier; getSetByTierAndTags looks up that
		// exact tier.
		set.addElement(GU, true);
	}

	//registra un modificador de las armas de la wiwa (fuego, agua, viento)
	public static void registerAffix(string _name, AffixModifier.AffixTypes _type, float _rarity, string _allowedSlots, 
		string _tierList, string _actionHitTags)
	{
		// Dictionary.Add throws on a duplicate name, so each affix can only be registered once.
		allAffixModifiers.Add(_name, new AffixModifier(_name, _type, _rarity, _allowedSlots, _tierList, _actionHitTags));
	}

	//obtiene el set de games units a partir de un tier y a partir de un tagstring por if or
	public static GUSet getSetByTierAndTags(int tier, string tags, setsExtractMode mode){
		// The cache key combines mode, tier and the raw tag string, so the same tags in another
		// order or with other spacing are cached separately. Later register calls do not
		// invalidate cached sets.
		string aux = mode.ToString()+tier.ToString()+"_"+tags;
		//si el hash existe, obtiene la conjuncion de sets extraida mediante el llamado anterior
		if(isCached(aux)){
			return getSetFromCache(aux);
		}
		//encapsula los s antigua y multiples llamados a tag, en un nuevo tagstring con separador de coma entre cada elemento
		//crea el set including skip para obtener el set de game units correspondiente a partir del tier especificado en 
		//el llamado de la firma del metodo
		GUSet tierSets;
		GUSet set;
		if(setsByTier.TryGetValue(tier, out tierSets)){
			set = tierSets.getByTags(tags, mode);
		}else{
			// An unknown tier still caches an empty set under its key.
			set = new GUSet();
		}
		//guardo en el hash el string que determina las operaciones (usadas en el hashing) la conjuncion de gusets
		//essa operacion (un hashing por array extraido) almacena el set resultante en setsCache
		setsCache[aux] = set;
		return (set);
	}

	//lo mismo del anterior pero convierte las cadenas de char contenidas en el array a una cadena separada por comas para simular
	//sobrecarga de funciones
	public static GUSet getSetByTierAndTags(int tier, string[] tags, setsExtractMode mode){
		return getSetByTierAndTags(tier, string.Join(",",tags), mode);
	}

	//agrega un set de gameunits al diccionario de setsCache
	public static void saveSetToCache(GUSet setToSaveInCache, string name){
		setsCache[name] = setToSaveInCache;
	}

	//obtiene el set guardado en el hash de setsCache
	public static GUSet getSetFromCache(string name){
		return(setsCache[name]);
	}

	//checkea si la conjuncion de tags no tiene aun un set de tags en la tabla de hash (en el diccionario)
	//OJO; el set guarda elementos de mayor calidad incluido en los sets inferiores, si se busca sets de tier 2
	//por ejemplo, existiran elementos superiores a tier 2 contemplados en el set de tier 2, pero esos serán en un 
	//porcentaje pequeno
	public static bool isCached(string name){
		return(setsCache.ContainsKey(name));
	}
}
