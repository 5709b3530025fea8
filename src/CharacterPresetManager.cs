/*
 * Holds character texture presets and puppet type entries that are edited as serialized lists, and
 * exposes the most recently awakened instance through the static Self. Awake copies the presets
 * list into a dictionary keyed by name. getPreset reads that dictionary, while lookForPresetOfName
 * scans the list and returns null when nothing matches. addPresetOfName only appends to the list,
 * so a preset added after Awake is found by lookForPresetOfName but not by getPreset.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CharacterPresetManager : MonoBehaviour
{

    public static CharacterPresetManager Self {
        get {
            return CharacterPresetManager._self;
        }
    }

    [Serializable]
    public class Preset {
        public string name;
        public string puppetTypeReference;
        public Texture head;
        public Texture[] additionalHeads;
        public Texture headNpc;
        public Texture chest;
        public Texture hand;
        public Texture hat;
        public Texture item;
        public Texture offhand;
        public Texture pants;
        public Texture tail;
        public Texture body;
        public Texture bodyFace;
        public Texture legs;
        public Texture wheels;
        public Texture carapace;
        public Texture mane;
        public Texture ground_effect_cycle;
        public Texture ground_effect_plane;
        public Texture mole_body;
        public Texture mole_face;
        public Texture wings;
        public Texture talons;
    }

    [Serializable]
    public class PuppetTypes {
        public string puppetID;
        public string puppetComponents;
    }

    /// <summary>
    /// Set in Awake, so Self returns null until an instance has awoken.
    /// </summary>
    protected static CharacterPresetManager _self;
    public	List<PuppetTypes>	typesOfPuppets;
    public	List<Preset>	presets;
    private Dictionary<string, Preset>	_presets = new Dictionary<string, Preset>() ;

    private void Awake() {
        CharacterPresetManager._self = this;
        for (int i = 0 ; i < this.presets.Count ; i++) {
            // Dictionary.Add throws on a repeated key, so every preset name in the list must be
            // unique.
            this._presets.Add(this.presets[i].name, this.presets[i]);
        }
    }

    public	Preset	getPreset(string name)
    {
        // The indexer throws KeyNotFoundException for an unknown name; use lookForPresetOfName
        // when a miss should give null.
        return (this._presets[name]);
    }

    public Preset	lookForPresetOfName(string name)
    {
        foreach (Preset p in presets)
        {
            if (p.name == name)
            {
                return p;
            }
        }
        return null;
    }

    /// <summary>
    /// The new preset has only its name set, with every texture null, and is not added to the name
    /// dictionary.
    /// </summary>
    public Preset	addPresetOfName(string name)
    {
        // The preset we're going to return
        Preset p = new Preset();

        // Add the preset at the end of our list
        presets.Add(p);

        // Set the preset's name
        p.name = name;

        return p;
    }
}
