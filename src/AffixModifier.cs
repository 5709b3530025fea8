using UnityEngine;

/// <summary>
/// AffixModifier es la clase que guarda la informacion de cualquier tipo de modificador.
/// </summary>
/// 
public class AffixModifier
{
    //esto se usa en la ui por varias cosas, por ejemplo, los monitos tibetanos necesitan mejorar sus modificadores, para ello
    //estos modifican a los otros modificadores de la carta, se pone en esta lista que modifican en esta tier (por minimo) como las demas armas
    public int[] tierList;
    public string[] allowedSlots;
    public string allowedActionHitTags;
    public string name;
    public enum AffixTypes : int {Prefix, Suffix, Trait };
    public AffixTypes type;
    public float rarity;

    public AffixModifier(string _name, AffixTypes _type, float _rarity, string _allowedSlots, string _tierList, string _actionHitTags)
    {
        name = _name;
        type = _type;
        rarity = _rarity;
        // Split with no trimming; slot names must match exactly, including any spaces.
        allowedSlots = _allowedSlots.Split( new string[] { "," }, System.StringSplitOptions.None);
        allowedActionHitTags = _actionHitTags;

        string[] splitTier = _tierList.Split( new string[] { "," }, System.StringSplitOptions.None);

        tierList = new int [splitTier.Length];

        for (int i = 0; i < splitTier.Length; i++ )
        {
            // int.Parse throws on an empty or non-numeric entry, so a bad tier list fails at
            // registration.
            tierList[i] = int.Parse(splitTier[i]);
        }
    }

    public bool existsAtTier(int tier)
    {
        for( int i = 0; i < tierList.Length; i++)
        {
            if(tierList[i] == tier)
            {
                return true;
            }
        }
        return false;
    }

    public bool allowsSlot(string slot)
    {
        for( int i = 0; i < allowedSlots.Length; i++)
        {
            if(allowedSlots[i] == slot)
            {
                return true;
            }
        }
        return false;
    }

	public bool allowsActionHitTag(string hitTags) {
		// Only the exact values SAME and OPPOSITE restrict anything, and they do so by substring
		// test on hitTags; any other setting allows every hit tag.
		switch (allowedActionHitTags) {
			case "SAME": {
				if (hitTags.Contains("SAME")) {
					return true;
				}
				return false;
			}
			case "OPPOSITE": {
				if (hitTags.Contains("OPPOSITE")) {
					return true;
				}
				return false;
			}
			default: {
				return true;
			}
		}
	}
}
