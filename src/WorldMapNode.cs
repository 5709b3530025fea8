/*
 * Describes one world map node: its level id, its links, whether it is unlocked, and its icons. id
 * returns alternateLevel instead of level once the saved bool named by alternateBooleanId is set.
 * In play mode Start shows the open or the locked icon. Inside the Unity editor Update only prunes
 * links that no longer point at this node; outside it, Update pulses the open icon's bloom while
 * selected.
 */
using System.Collections.Generic;
using UnityEngine;

[ExecuteInEditMode]
public class WorldMapNode : MonoBehaviour
{
    public enum GameplayType
    {
        challenge = 0,
        arena,
        campaign
    }

    public bool pathUnlocked = true;
    public List<WorldMapLink> links;
    public string level;
    public string alternateBooleanId;
    public string alternateLevel;
    public bool forceUnlock;

    private Material iconMaterial;

    public GameObject lockedIcon;

    public GameObject openIcon;
    public bool selected;

    public string id
    {
        get
        {
            if (StringExt.IsNullOrEmpty(alternateBooleanId) == false &&
                TorletraProfileSavegame.GetSavedBool(alternateBooleanId))
                return alternateLevel;

            return level;
        }
    }

    public bool unlocked
    {
        get
        {
            // The result is true unless a required level is not unlocked or a required saved bool
            // is false; a missing level group is caught, logged, and counts as unlocked.
            if (forceUnlock) return true;

            var locked = true;
            try
            {
                if (GameLevelsManager.levelGroupDefinitions[id].unlockLevelsRequirement != null)
                    foreach (var reqId in GameLevelsManager.levelGroupDefinitions[id].unlockLevelsRequirement)
                    {
                        if (!TorletraProfileSavegame.getLevelUnlocked(reqId))
                        {
                            locked = false;
                            break;
                        }
                    }

                if (GameLevelsManager.levelGroupDefinitions[id].unlockBoolsRequirement != null)
                    foreach (var reqId in GameLevelsManager.levelGroupDefinitions[id].unlockBoolsRequirement)
                    {
                        if (!TorletraProfileSavegame.GetSavedBool(reqId))
                        {
                            locked = false;
                            break;
                        }
                    }
            }
            catch
            {
                Debug.LogWarning("level group not found " + id);
            }

            return locked;
        }
    }

    private void Start()
    {
        if (!Application.isPlaying) return;
        openIcon.gameObject.SetActive(unlocked);
        lockedIcon.gameObject.SetActive(!unlocked);
        iconMaterial = openIcon.GetComponent<MeshRenderer>().material;
    }

    private void Update()
    {
        if (Application.isEditor)
        {
            // The index steps back after RemoveAt so the element shifted into that place is not
            // skipped.
            for (var i = 0; i < links.Count; i++)
                if (links[i] == null || (links[i].nodeA != this && links[i].nodeB != this))
                {
                    links.RemoveAt(i);
                    i--;
                }
        }
        else
        {
            var shaderTargetI = 0f;
            var bloom = iconMaterial.GetFloat("_BloomMUL");
            if (selected)
                shaderTargetI = (Mathf.Sin(Time.time * 4) + 1) / 2 * 0.5f;
            else
                shaderTargetI = 0;

            iconMaterial.SetFloat("_BloomMUL", Mathf.MoveTowards(bloom, shaderTargetI, Time.deltaTime * 2));
        }
    }
}
