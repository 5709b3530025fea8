using UnityEngine;
using System.Collections.Generic;


//metadatos de los elementos del juego asociados a los tags
//forman parte de los diferentes sets creados en GameUnitCategorizer
public class GUMetadata {
	//contiene el nombre del id del game unit
	public string id;
	//conjunto de strings de uso libre, se intentara implementar usando las tags 
	//especificadas en los .prefab de cada GameUnit
	public HashSet<string> tags;
	//valor de peso arbitrario de la distribucion
	public float rarity;
	//tier asignado a cada GameUnit, en etapas avanzadas del logic engine 
	//representaria la rareza minima en la qeu hay razonable probabilidad de que aparezca, mientras más rara la cosa
	//mucho tier tiene
	public int tier;

	//creador de game unit metadata
	public GUMetadata(string id, string tags, float rarity, int tier){
		this.id = id;
		this.tags = new HashSet<string>();
		this.rarity = rarity;
		this.tier = tier;
		//separa es espacio por coma y lo agrega al set de strings
		foreach(string tag in tags.Split(',')){
			string limpio = tag.Trim();
			this.tags.Add(limpio);
		}
	}


}
