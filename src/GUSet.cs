using UnityEngine;
using System.Collections.Generic;

//enumerador del tipo de extracion que se quiere hacer del set de los GameUnits
public enum setsExtractMode{
	AND,
	OR,
}

//Clase central, aqui se manejan las sets de elementos completos, por ejemplo, paraguas originales, enemigos melee, etc
//funciona con diccionarios, usando los hashCodes de los strings como index, como en un unordered map de c++
//de ese modo, se puede indexar por muchos tags y en poco tiempo se reduce un set completo de items en un subset mas 
//reducido y manejable
public class GUSet {
	//dictionario mapeando un hash de un string a una lista
	public Dictionary<int, List<GUMetadata>> GUByTag;
	//en el randomizer se guardan todos los elementos del set actual, correspondientes a un tier y a una combinacion de 
	//tags especifica
	public EvilWRandom<GUMetadata> randomizer;

	//creador basico del set, sin recibir ningun elemento para indexar
	public GUSet(){
		GUByTag = new Dictionary<int, List<GUMetadata>>();
		randomizer = new EvilWRandom<GUMetadata>();
	}

	//creador del set usando una lista de GUMetadata
	public GUSet(List<GUMetadata> data){
		GUByTag = new Dictionary<int, List<GUMetadata>>();
		randomizer = new EvilWRandom<GUMetadata>();
		foreach(GUMetadata GU in data){
			// The sum is skipped for each element and recalculated once after the loop.
			addElement(GU, false);
		}
		//recalcula la propiabilidad maxima (TOTAL) de la lista de items indexados
		randomizer.recalcSum();
	}

	//imprimir por consola, de fomra organizada, lo que está indexado al diccionario dentro de la clase GUSet
	public void dumpSet(){
		foreach(KeyValuePair<int, List<GUMetadata>>pair in GUByTag){
			Debug.Log("* "+ pair.Key.ToString());
			foreach(GUMetadata item in pair.Value){
				Debug.Log("-- "+item.id);
			}
		}
	}

	//obtiene los elementos del randomizer interno
	public List<GUMetadata> getElements(){
		return randomizer.getElementsList();
	}

	//agregar elementos al diccionario y al randomizer interno
	public void addElement(GUMetadata element, bool recalculate=true){
		//por cada tag del gameUnit, interpreta el set de tags como una lista y entonces itera por todos los elementos que poseen tags
		foreach(string tag in element.tags){
			int hash = tag.GetHashCode();
			//si no existe el hash del string de la tag acual dentro de la diccionario del randomizer, lo agrega
			//y crea su correspondiente lista de elementos
			if(!GUByTag.ContainsKey(hash)){
				List<GUMetadata> newList = new List<GUMetadata>();
				newList.Add(element);
				GUByTag[hash] = newList;
			}else{
				GUByTag[hash].Add(element);
			}
		}
		//agrega el elemento internamente en el randomizer, recalculando su probabilidad maxima de ocurrir
		randomizer.addElement(element, element.rarity, true);
	}

	//entrega los elementos del set en base a su probabilidad de aparecer, extrae de la lista del randomizer (ver EvilWRandom.cs)
	public GUMetadata extractRandomElement(){
		return randomizer.extractElement();
	}
	//entrga todos los elementos del set en base a su probabilidad de aparecer
	public GUMetadata[] extractAllElements(){
		return randomizer.extractAllElements().ToArray();
	}

	/// <summary>
	/// The first tag picks the candidate list by hash, and each later tag filters it by exact
	/// string; no tags, or an unknown first tag, gives an empty set.
	/// </summary>
	protected GUSet getAndTags(string[] tags){
		List<GUMetadata> result = new List<GUMetadata>();

		if(tags.Length > 0){
			List<GUMetadata> firstByTag;
			if(GUByTag.TryGetValue(tags[0].GetHashCode(), out firstByTag)){
				// This points at the index list itself, not a copy; it is only read, and the set
				// built from it copies its elements.
				result = firstByTag;
			}
		}
		for(int i = 1; i < tags.Length; i++){
			List<GUMetadata> auxResult = new List<GUMetadata>();
			foreach(GUMetadata metadata in result){
				if(metadata.tags.Contains(tags[i])){
					auxResult.Add(metadata);
				}
			}
			result = auxResult;

		}
		GUSet returnSet = new GUSet(result);
		return returnSet;
	}

	//entrega un subset de los elementos por tag mediante una union de tags
	protected GUSet getOrTags(string[] tags){
		//hash set de metadatos, se usa para que no se repitan los metadatos
		HashSet<GUMetadata> aux = new HashSet<GUMetadata>();
		List<GUMetadata> result = new List<GUMetadata>();
		//por cada tag convierte el string en hashcode (debido al diccionario)
		for(int i = 0; i < tags.Length; i++){
			int tagHash = tags[i].GetHashCode();
			//si el diccionario posee la tag como llave, obtiene una lista de GU
			if(!GUByTag.ContainsKey(tagHash)){
				continue;
			}
			List<GUMetadata> currList = GUByTag[tagHash];
			//por cada metadata de la lista anterior, agrega el metadata a la lista objetivo (result)
			//y agrega el string del metadata al hashset
			foreach(GUMetadata data in currList){
				if(!aux.Contains(data)){
					result.Add(data);
					aux.Add(data);
				}
			}
		}
		//genera un nuevo set con la lista obtenida
		GUSet returnSet = new GUSet(result);
		//entrega la lista obtenida
		return returnSet;
	}
	//recibe un string de tags separado por comas
	protected GUSet getOrTags(string tagString){
		// Unlike the GUMetadata tags, these are not trimmed, so "a, b" looks up " b" and will not
		// match.
		string[] tags = tagString.Split(',');
		return getOrTags(tags);
	}
	//recibe un string de tags separado por comas
	protected GUSet getAndTags(string tagString){
		string[] tags = tagString.Split(',');
		return getAndTags(tags);
	}

	//selecciona y retorna un subset de este set en base a tags
	//tag string tiene que estar separado por comas y mode tiene que ser "and" o "or"
	public GUSet getByTags(string tagString, setsExtractMode mode){
		switch (mode){
			//extrae los u ordenados por hash en un set
			case setsExtractMode.OR:{
				GUSet returnSet = getOrTags(tagString);
				return returnSet;
			}
			//extrae los u ordenados por hash en un set ordenadas con esos hash extrae los que ocurren en ambas tags
			case setsExtractMode.AND:{
				GUSet returnSet = getAndTags(tagString);
				return returnSet;
			}
			default:{
				return new GUSet(); // no deberia ni llegar aca, pq el default es el final de los casos
			}
			
		}
	}

	//toma el randomizer interno del actual set y agrega a su propio randomizer a los elementos del set pasado por parametros
	public void merge(GUSet set){
		foreach(GUMetadata item in set.randomizer.getElementsList()){
			addElement(item, false);
		}
		randomizer.recalcSum();
	}

	public void setCutoff(float cutoff){
		// The cutoff is given as a narrow band of ±0.00001 around the value; zero or a negative
		// value leaves the randomizer unchanged.
		if(cutoff > 0){
			randomizer.setCutoff(cutoff - 0.00001f, cutoff + 0.00001f);
		}
	}
}
