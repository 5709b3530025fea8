/*
 * Holds a distance band from a target and optional angle sectors around it. The string constructor
 * fills them from named presets. Presets with no angle limit use a null allowedAnglesInDeg and a
 * zero half size, and an unknown name falls back to a band from 0 to 4.5. The parameterless
 * constructor leaves every field zero or null for the caller to set.
 */
using System.Collections.Generic;
using UnityEngine;


public class LocalizedArea
{
    public const float minimumAllowedAngleBias = 10.0f;

    public float maxDistanceFromTarget;
    public float minDistanceFromTarget;

    /// <summary>
    /// Centre angles of the allowed sectors in degrees; null means any direction.
    /// </summary>
    public float[] allowedAnglesInDeg;
    /// <summary>
    /// Each sector spans this many degrees on either side of its centre angle.
    /// </summary>
    public float angleHalfSizeInDeg;

    private static Dictionary<string, int> bei; 


    public LocalizedArea()
    {

    }


    /// <summary>
    /// The switch on the name is case-sensitive, so a misspelt name silently gets the default band.
    /// </summary>
    public LocalizedArea(string standardArea ) {
        switch (standardArea) {
            case "Melee" :
                this.minDistanceFromTarget = 0f;
                this.maxDistanceFromTarget = 1.35f;
                // Sectors centred at 90 and 270 with a half size of 45 cover 45 to 135 and 225 to
                // 315 degrees.
                this.allowedAnglesInDeg = new float[] { 90f, 270f };
                this.angleHalfSizeInDeg = 45f;
                break;
            case "BossMelee":
                this.minDistanceFromTarget = 0f;
                this.maxDistanceFromTarget = 2.2f;
                this.allowedAnglesInDeg = new float[] { 90f, 270f };
                this.angleHalfSizeInDeg = 45f;
                break;
            case "Ranged":
                this.minDistanceFromTarget = 1f;
                this.maxDistanceFromTarget = 5f;
                this.allowedAnglesInDeg = null;
                this.angleHalfSizeInDeg = 0f;
                break;
            case "Ranged360":
                this.minDistanceFromTarget = 1f;
                this.maxDistanceFromTarget = 5.5f;
                this.allowedAnglesInDeg = null;
                this.angleHalfSizeInDeg = 0f;
                break;
            case "Caster":
                this.minDistanceFromTarget = 1f;
                this.maxDistanceFromTarget = 6f;
                this.allowedAnglesInDeg = null;
                this.angleHalfSizeInDeg = 0f;
                break;
            case "CasterClose":
                this.minDistanceFromTarget = 0.3f;
                this.maxDistanceFromTarget = 3f;
                this.allowedAnglesInDeg = null;
                this.angleHalfSizeInDeg = 0f;
                break;
            case "Sniper":
                this.minDistanceFromTarget = 2f;
                this.maxDistanceFromTarget = 7f;
                this.allowedAnglesInDeg = new float[] { 90f, 270f };
                // A half size of 60 widens the sectors to 30 to 150 and 210 to 330 degrees.
                this.angleHalfSizeInDeg = 60f;
                break;
            case "Sniper360":
                this.minDistanceFromTarget = 2f;
                this.maxDistanceFromTarget = 7f;
                this.allowedAnglesInDeg = null;
                this.angleHalfSizeInDeg = 0f;
                break;
            case "Boss360":
                this.minDistanceFromTarget = 1f;
                this.maxDistanceFromTarget = 8f;
                this.allowedAnglesInDeg = null;
                this.angleHalfSizeInDeg = 0f;
                break;
            case "Escaper":
                this.minDistanceFromTarget = 6f;
                this.maxDistanceFromTarget = 8f;
                this.allowedAnglesInDeg = null;
                this.angleHalfSizeInDeg = 0f;
                break;
            case "Planted":
                this.minDistanceFromTarget = 0f;
                this.maxDistanceFromTarget = 7f;
                this.allowedAnglesInDeg = null;
                this.angleHalfSizeInDeg = 0f;
                break;
            // Any unlisted name, null included, gets a band from 0 to 4.5 with no angle limit.
            default:
                this.minDistanceFromTarget = 0;
                this.maxDistanceFromTarget = 4.5f;
                this.allowedAnglesInDeg = null;
                this.angleHalfSizeInDeg= 0f;
                break;
        }
    }

    

    
}
