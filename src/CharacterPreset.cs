/*
 * Applies per-character textures from presets to a fixed set of skinned mesh renderers. The preset
 * name comes from the unit's connector data or is set by the object pool on activation. Changing
 * it, or any change to the attached Equipment, calls Refresh, which applies the main preset with
 * empty slots filled by a 1x1 clear texture and then layers each equipment preset over only the
 * slots it defines. Start runs once: it wires up the pool callbacks, collects the renderers'
 * materials for the fog colour toggles and does a first Refresh.
 */
using UnityEngine ;
using System.Collections.Generic ;

public class CharacterPreset : MonoBehaviour {
    private Texture2D clearTexture;
    private int mainTexPropertyId;
    private int colorPropertyId;
    private Animator anim;

    [HideInInspector]
    private string _preset = null;
    public string preset
    {
        get
        {
            return this._preset;
        }
        set
        {
            // A new non-null name makes sure Start has run and reapplies textures; assigning null
            // or the same name only stores it, so clearing never triggers a refresh.
            if (this._preset != value && value != null)
            {
                this._preset = value;
                Start();
                this.Refresh();
            }
            else
            {
                this._preset = value;
            }
        }
    }
    private Equipment _equipment;
    [HideInInspector]
    public Equipment equipment
    {
        get
        {
            return this._equipment;
        }
        set
        {
            // Moving the Refresh subscription from the old Equipment to the new one means only the
            // current Equipment's add and remove calls repaint the character.
            if (_equipment != null)
            {
                _equipment.onChange -= this.Refresh;
            }
            this._equipment = value;
            if (_equipment != null)
            {
                _equipment.onChange += this.Refresh;
            }
        }
    }

    
    public CharacterPresetManager.Preset mainPreset
    {
        get
        {
            // The name stored in the unit's connector data takes priority. When it is empty, a
            // door fighter falls back to Door_Boss, and any other unit logs an error and keeps its
            // previous preset.
            string s = GetComponent<GameUnitConnector>()[7][178].asString;
            if (s.IsNullOrEmpty())
            {
                if (GetComponent<DoorFightingBehaviour>() != null)
                {
                    preset = "Door_Boss";
                }
                else
                {
                    Debug.LogError("New preset not set for game unit " + GetComponent<GameUnitConnector>().gameUnit.gameUnitName);
                }
            }
            else
            {
                // Assigning through the setter re-enters Refresh when the name changes. The nested
                // pass reads the same name, takes the setter's plain-store branch and stops, so on
                // that call the textures are applied twice.
                preset = s;
            }
            return CharacterPresetManager.Self.getPreset(preset);
        }
    }


    /// <summary>
    /// Turns off only the item and offhand renderers, skipping slots that aren't assigned.
    /// </summary>
    public void disableItemsForDialog()
    {
        if (item != null)
        {
            item.enabled = false;
        }
        if (offhand != null)
        {
            offhand.enabled = false;
        }
    }

    void onObjectActivated(PooledObjectControllerBehaviour myself){
        StartCoroutine(SetPresetCoroutine());
    }

    /// <summary>
    /// Waits one frame after pool activation before taking the unit's name as the preset, which
    /// triggers a Refresh if that name differs from the current one.
    /// </summary>
    System.Collections.IEnumerator SetPresetCoroutine(){
        yield return null;
        this.preset = this.GetComponent<GameUnitConnector>().gameUnit.gameUnitName;
    }

    void onObjectDeactivated(PooledObjectControllerBehaviour myself){
        // Null goes to the setter's store-only branch, and the fresh Equipment detaches Refresh
        // from the old one, so a reused object starts with no equipment presets.
        this.preset = null;
        this.equipment = new Equipment();
    }
    
    

    private bool _init;
    /// <summary>
    /// Public and guarded by _init because both Unity and the preset setter call it; only the first
    /// call does the setup. The object must carry a PooledObjectControllerBehaviour, whose
    /// activation and deactivation events are hooked here.
    /// </summary>
    public void Start(){
        if (this._init){
            return;
        }

        mainTexPropertyId = GameOptions.shaderPropertyId_MainTex;
        colorPropertyId = GameOptions.shaderPropertyId_Color;
        
        PooledObjectControllerBehaviour pc = this.GetComponent<PooledObjectControllerBehaviour>();
        pc.onActivation += onObjectActivated;
        pc.onDeactivation += onObjectDeactivated;
        anim = GetComponent<Animator>();
        this.equipment = new Equipment();
        this._init = true;

        // A 1x1 transparent texture that SetPresetTexture puts on slots a main preset leaves
        // without a texture.
        if (clearTexture == null)
        {
            clearTexture = new Texture2D(1,1);
            clearTexture.SetPixel(0, 0, Color.clear);
            clearTexture.Apply();
            clearTexture.wrapMode = TextureWrapMode.Repeat;
            clearTexture.Apply();
            clearTexture.name = "clear";
        }
        
        // The materials of each assigned renderer are gathered once, including all of body's and
        // bodyFace's materials, so the fog toggles can recolour them later.
        materials.Clear();
        if (head != null)
        {
            materials.Add(head.material);
        }
        if (headNpc != null)
        {
            materials.Add(headNpc.material);
        }
        if (chest != null)
        {
            materials.Add(chest.material);
        }
        if (handL != null)
        {
            materials.Add(handL.material);
        }
        if (handR != null)
        {
            materials.Add(handR.material);
        }
        if (hat != null)
        {
            materials.Add(hat.material);
        }
        if (item != null)
        {
            materials.Add(item.material);
        }
        if (offhand != null)
        {
            materials.Add(offhand.material);
        }
        if (pants != null)
        {
            materials.Add(pants.material);
        }
        if (tail != null)
        {
            materials.Add(tail.material);
        }
        if (legs != null)
        {
            materials.Add(legs.material);
        }
        if (wheels != null)
        {
            materials.Add(wheels.material);
        }
        if (carapace != null)
        {
            materials.Add(carapace.material);
        }
        if (body != null)
        {
            materials.AddRange(body.materials);
        }
        if (bodyFace != null)
        {
            materials.AddRange(bodyFace.materials);
        }
        if (mane != null)
        {
            materials.Add(mane.material);
        }
        if (ground_effect_cycle != null)
        {
            materials.Add(ground_effect_cycle.material);
        }
        if (ground_effect_plane != null)
        {
            materials.Add(ground_effect_plane.material);
        }
        if (mole_body != null)
        {
            materials.Add(mole_body.material);
        }
        if (mole_face != null)
        {
            materials.Add(mole_face.material);
        }
        if (wings != null)
        {
            materials.Add(wings.material);
        }
        if (talons != null)
        {
            materials.Add(talons.material);
        }
        foreach (SkinnedMeshRenderer s in additionalHeads)
        {
            materials.Add(s.material);
        }

        // Brings the freshly gathered materials in line with an EnableFog call made before Start.
        if (!fogEnabled)
        {
            foreach (Material m in materials)
            {
                if (m != null)
                {
                    m.SetColor(colorPropertyId, transparentWhite);
                }
            }
        }
        this.Refresh();
    }
    private List<Material> materials = new List<Material>();
    /// <summary>
    /// fogEnabled starts true. EnableFog clears it and sets every gathered material's colour to
    /// transparentWhite, DisableFog sets it again with opaqueWhite, and each returns early if
    /// already in that state.
    /// </summary>
    private bool fogEnabled = true;
    public void EnableFog()
    {
        if(!fogEnabled)
            return;
        fogEnabled = false;
        
        foreach (Material m in materials)
        {
            if (m == null) continue;
            m.SetColor(colorPropertyId, transparentWhite);
        }
    }
    /// <summary>
    /// Both colours are black in RGB and differ only in alpha: 1 here, 0 below.
    /// </summary>
    static readonly Color opaqueWhite = new Color(0f, 0f, 0f, 1f);
    static readonly Color transparentWhite = new Color(0f, 0f, 0f, 0f);


    public void DisableFog()
    {
        if (fogEnabled)
            return;
        fogEnabled = true;

        foreach (Material m in materials)
        {
            if (m == null) continue;
            m.SetColor(colorPropertyId, opaqueWhite);
        }
    }

    void OnDestroy(){
        if (equipment != null)
        {
            equipment.onChange -= this.Refresh;
        }
        // The clear texture is created in Start, so it is destroyed here along with the event
        // subscription.
        if (clearTexture != null)
        {
            Object.Destroy(clearTexture);
        }
    }

    void ForceShaderRefresh(Material material)
    {
        // Sets the shader to null and then back to the same shader, so the material has its shader
        // assigned again.
        var tempShader = material.shader;
        material.shader = null;
        material.shader = tempShader;
    }

    public void Refresh()
    {
        // The main preset goes first with fill on, so every slot it lacks is cleared. Equipment
        // presets then overwrite only the slots they set, and on overlaps the later one in
        // dictionary order wins.
        CharacterPresetManager.Preset p = mainPreset;
        this.ApplyPreset(p, true);
        if(equipment != null){
            foreach(string id in equipment.equipmentPresets.Keys){
                this.ApplyPreset(equipment.equipmentPresets[id], false);
            }
        }
    }

    public void AddEquipmentPreset(string id, CharacterPresetManager.Preset p){
        // Goes through Equipment.add, whose change event runs Refresh while this component is
        // subscribed.
        this.equipment.add(id, p);
    }

    public void RemoveEquipmentPreset(string id){
        this.equipment.remove(id);
    }
    /// <summary>
    /// Keyed set of presets layered on the main preset; every add or remove raises onChange, even
    /// when the call changes nothing.
    /// </summary>
    public class Equipment{
        public Dictionary<string, CharacterPresetManager.Preset> equipmentPresets = new Dictionary<string, CharacterPresetManager.Preset>();

        public event OnChange onChange;
        public delegate void OnChange();
        public Equipment(){
            
        }

        public void add(string id, CharacterPresetManager.Preset p){
            // A duplicate id keeps the preset already stored; the new one is dropped, but onChange
            // still fires.
            if(!equipmentPresets.ContainsKey(id)){
                equipmentPresets.Add(id, p);
            }
            if(onChange != null){
                onChange();
            }
        }
        public void remove(string id){
            // Removing an absent id leaves the dictionary unchanged, yet still raises onChange.
            this.equipmentPresets.Remove(id);
            if(onChange != null){
                onChange();
            }
        }
    }
    








    /// <summary>
    /// Returns true only when both renderer and texture are present and the texture was set. A
    /// missing texture writes clearTexture if fillNotSetTextures is on, and returns false either
    /// way. Index 0 uses sharedMaterial; any other index picks that entry of sharedMaterials.
    /// </summary>
    private bool SetPresetTexture(SkinnedMeshRenderer renderer, Texture texture, bool fillNotSetTextures, int materialI = 0)
    {
        if(renderer == null){
            return false;
        }
        if(texture == null){
            if(fillNotSetTextures)
            {
                if (materialI == 0)
                {
                    renderer.sharedMaterial.SetTexture(mainTexPropertyId, clearTexture);
                }
                else
                {
                    renderer.sharedMaterials[materialI].SetTexture(mainTexPropertyId, clearTexture);
                }
            }
            return false;
        }
        if (materialI == 0)
        {
            renderer.sharedMaterial.SetTexture(mainTexPropertyId, texture);
        }
        else
        {
            renderer.sharedMaterials[materialI].SetTexture(mainTexPropertyId, texture);
        }
        return true;
    }



    /// <summary>
    /// Keyed by the GameObject's name. For a character listed in playerFaceColors, the head texture
    /// and every body material with body in its name are set from the saved colour index; for
    /// example, index 2 picks txtr[2] and genericBodies[2]. Listed characters need head and body
    /// assigned, and unlisted ones are left untouched.
    /// </summary>
    private void applySkinColor()
    {
        Texture[] txtr;
        if (PlayersColorManager.playerFaceColors.TryGetValue(name, out txtr))
        {
            int skinColor = TorletraProfileSavegame.getSavedCharacterColor(name);
            head.sharedMaterial.SetTexture(mainTexPropertyId, txtr[skinColor]);
            foreach (Material m in body.sharedMaterials)
            {
                if (m.name.Contains("body"))
                {
                    m.SetTexture(mainTexPropertyId, PlayersColorManager.Self.genericBodies[skinColor]);
                }
            }
        }
    }

    private void ApplyPreset(CharacterPresetManager.Preset p, bool fillNotSetTextures)
    {
        this.SetPresetTexture(head, p.head,      fillNotSetTextures);
        this.SetPresetTexture(headNpc, p.headNpc, fillNotSetTextures);
        this.SetPresetTexture(chest, p.chest,     fillNotSetTextures);
        this.SetPresetTexture(handL, p.hand,      fillNotSetTextures);
        this.SetPresetTexture(handR, p.hand,      fillNotSetTextures);
        this.SetPresetTexture(hat, p.hat,         fillNotSetTextures);
        this.SetPresetTexture(item, p.item,       fillNotSetTextures);
        this.SetPresetTexture(offhand, p.offhand, fillNotSetTextures);
        this.SetPresetTexture(pants, p.pants,     fillNotSetTextures);
        this.SetPresetTexture(tail, p.tail,       fillNotSetTextures);
        // walkType follows whichever of legs or wheels gets a texture; if a preset sets both,
        // wheels runs second and its value 1 stays.
        if (this.SetPresetTexture(legs, p.legs, fillNotSetTextures))
        {
            anim.SetFloat("walkType", 0);
        }
        if (this.SetPresetTexture(wheels, p.wheels, fillNotSetTextures))
        {
            anim.SetFloat("walkType", 1);
        }
        this.SetPresetTexture(carapace, p.carapace, fillNotSetTextures);
        this.SetPresetTexture(mane,     p.mane,     fillNotSetTextures);
        
        if (body != null)
        {
            // A single-material renderer takes the texture on that material; with two or more, it
            // goes on the entry at index 1.
            if (body.sharedMaterials.Length == 1)
            {
                this.SetPresetTexture(body, p.body, fillNotSetTextures, 0);
            }
            else
            {
                this.SetPresetTexture(body, p.body, fillNotSetTextures, 1);
            }
        }
        if (bodyFace != null)
        {
            if (bodyFace.sharedMaterials.Length == 1)
            {
                this.SetPresetTexture(bodyFace, p.bodyFace, fillNotSetTextures, 0);
            }
            else
            {
                this.SetPresetTexture(bodyFace, p.bodyFace, fillNotSetTextures, 1);
            }
        }
        this.SetPresetTexture(ground_effect_cycle, p.ground_effect_cycle, fillNotSetTextures);
        this.SetPresetTexture(ground_effect_plane, p.ground_effect_plane, fillNotSetTextures);
        this.SetPresetTexture(mole_body,           p.mole_body,           fillNotSetTextures);
        this.SetPresetTexture(mole_face,           p.mole_face,           fillNotSetTextures);
        this.SetPresetTexture(wings,               p.wings,               fillNotSetTextures);
        this.SetPresetTexture(talons,              p.talons,              fillNotSetTextures);
        int i = 0;
        // additionalHeads and p.additionalHeads are matched by position, so the preset's array
        // must be at least as long as the renderer array.
        foreach(SkinnedMeshRenderer s in this.additionalHeads){
            this.SetPresetTexture(s, p.additionalHeads[i], fillNotSetTextures);
            i++;
        }

        // Runs after every preset, equipment ones included, so the saved skin colour overrides any
        // head or body texture a preset set.
        applySkinColor();
    }

    public SkinnedMeshRenderer head;
    public SkinnedMeshRenderer headNpc;
    public SkinnedMeshRenderer chest;
    public SkinnedMeshRenderer handL;
    public SkinnedMeshRenderer handR;
    public SkinnedMeshRenderer hat;
    public SkinnedMeshRenderer item;
    public SkinnedMeshRenderer offhand;
    public SkinnedMeshRenderer pants;
    public SkinnedMeshRenderer tail;
    public SkinnedMeshRenderer legs;
    public SkinnedMeshRenderer wheels;
    public SkinnedMeshRenderer carapace;
    public SkinnedMeshRenderer body;
    public SkinnedMeshRenderer bodyFace;
    public SkinnedMeshRenderer mane;
    public SkinnedMeshRenderer ground_effect_cycle;
    public SkinnedMeshRenderer ground_effect_plane;
    public SkinnedMeshRenderer mole_body;
    public SkinnedMeshRenderer mole_face;
    public SkinnedMeshRenderer wings;
    public SkinnedMeshRenderer talons;
    public SkinnedMeshRenderer[] additionalHeads;

    public bool ___childs;

    public AnimationUvSlider bodyFaceUV;
    public AnimationUvSlider headUV;
    public AnimationUvSlider headNpcUV;
    public FrameUvSlider maneUV;

    List<GameObject> partsList = new List<GameObject>();
    /// <summary>
    /// Built on the first call and cached; handL, handR, legs and the two ground effect renderers
    /// are not listed. If no part is assigned, the list stays empty and is rebuilt on each call.
    /// </summary>
    public List<GameObject> GetCharacterParts()
    {
        if(partsList.Count != 0){
            return partsList;
        }
        if (head != null)
        {
            partsList.Add(head.gameObject);
        }
        if (headNpc != null)
        {
            partsList.Add(headNpc.gameObject);
        }
        if (chest != null)
        {
            partsList.Add(chest.gameObject);
        }
        if (hat != null)
        {
            partsList.Add(hat.gameObject);
        }
        if (item != null)
        {
            partsList.Add(item.gameObject);
        }
        if (offhand != null)
        {
            partsList.Add(offhand.gameObject);
        }
        if (pants != null)
        {
            partsList.Add(pants.gameObject);
        }
        if (tail != null)
        {
            partsList.Add(tail.gameObject);
        }
        if (body != null)
        {
            partsList.Add(body.gameObject);
        }
        if (bodyFace != null)
        {
            partsList.Add(bodyFace.gameObject);
        }
        if (carapace != null)
        {
            partsList.Add(carapace.gameObject);
        }
        if (wheels != null)
        {
            partsList.Add(wheels.gameObject);
        }
        if (mane != null)
        {
            partsList.Add(mane.gameObject);
        }
        if (mole_body != null)
        {
            partsList.Add(mole_body.gameObject);
        }
        if (mole_face != null)
        {
            partsList.Add(mole_face.gameObject);
        }
        if (wings != null)
        {
            partsList.Add(wings.gameObject);
        }
        if (talons != null)
        {
            partsList.Add(talons.gameObject);
        }
        foreach(SkinnedMeshRenderer s in additionalHeads){
            partsList.Add(s.gameObject);
        }
        return partsList;
    }
}
