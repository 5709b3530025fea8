/*
 * Places a ground decal with particle systems and area traps, then fades it out. Awake caches
 * components and records each particle system's base emission rate. setRadius must then be called
 * to size the collider, projector, decal mesh and particles, record the start time, and switch the
 * effects and traps on. setFadeTimes sets the window, in seconds after setRadius, in which Update
 * stops the particles, disables the traps and drives the material alpha from startingAlpha to
 * zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecalAutoRemover : MonoBehaviour
{
    /// <summary>
    /// Shared by all instances together with lastDecalDrop; it is added to render queue 2500, so
    /// decals dropped in quick succession get rising queues.
    /// </summary>
    private static int progressiveDepthIndex = 0;

    public float startingAlpha = 1;
    public bool duplicateMaterial = true;

    private float startTime;
    public float fadeStartTime, fadeEndTime;

    public List<ParticleSystem> particleSystemsToStop;
    /// <summary>
    /// Appended by Awake in the same order as particleSystemsToStop; setRadius scales these base
    /// rates.
    /// </summary>
    public List<float> particleSystemsEmissionRates;
    public CapsuleCollider capsuleCollider;
    private Material myMaterial;
    private DecalMeshGenerator decalSystem;
    private Projector projector;
    private Renderer myRenderer;

    private bool sizeSet = false;
    public AreaTrap[] areaTraps;

    private static float lastDecalDrop;
    private bool decalEnabled;
    private Color baseColor;
    private int colorPropertyId;

    private void Awake()
    {
        capsuleCollider = GetComponent<CapsuleCollider>();
        myRenderer = GetComponent<Renderer>();
        decalSystem = GetComponentInChildren<DecalMeshGenerator>();
        projector = GetComponentInChildren<Projector>();

        for ( var i = 0; i < particleSystemsToStop.Count; i++ )
        {
            particleSystemsEmissionRates.Add( particleSystemsToStop[i].emission.rateOverTime.constantMax );
        }

        if ( areaTraps == null || areaTraps.Length == 0 )
        {
            areaTraps = GetComponents<AreaTrap>();
        }
    }

    public void setRadius( float radius = -1 )
    {
        // An explicit radius is made positive. The default -1 takes the collider radius plus 0.2,
        // or 0.5 without a collider, and the result is floored at 0.5. Example: a collider radius
        // of 0.1 gives 0.3, which is raised to 0.5, and the collider is then set to 0.3.
        if ( radius != -1 )
            radius = Mathf.Abs( radius );
        else if ( capsuleCollider != null )
            radius = capsuleCollider.radius + 0.2f;
        else
            radius = 0.5f;


        if ( radius < 0.5f )
            radius = 0.5f;

        if ( capsuleCollider != null )
        {
            var colliderRadius = radius - 0.2f;
            capsuleCollider.radius = colliderRadius;

            // Direction 2 means the capsule runs along its local Z axis; its height is then fixed
            // at 3.
            if ( capsuleCollider.direction == 2 )
            {
                capsuleCollider.height = 3f;
            }
        }

        // Resolves myMaterial, the colour property and baseColor before they are used below.
        getMaterial();


        if ( projector != null )
        {
            projector.orthographicSize = radius;
        }

        if ( myMaterial != null )
        {
            myMaterial.SetColor( colorPropertyId, new Color( baseColor.r, baseColor.g, baseColor.b, startingAlpha ) );
        }

        startTime = EvilTimer.gameplayTimer.time;

        // The distance to the map layer below, searched up to 5 units, places and sizes the
        // particle shapes later on.
        Physics.Raycast( transform.position, Vector3.down, out var hit, 5f, 1 << GameOptions.mapLayer,
            QueryTriggerInteraction.Ignore );

        if ( decalSystem )
        {
            var size = radius * 2f;
            decalSystem.generateDecalMesh( radius );
            myMaterial.SetFloat( "_SplatSize", size );
            myMaterial.SetFloat( "_Rotation", transform.rotation.eulerAngles.y * Mathf.Deg2Rad );
            myMaterial.SetVector( "_WorldPos",
                new Vector4( transform.position.x, transform.position.y, transform.position.z, 0 ) );

            // More than 60 s since any decal drop restarts the counter; otherwise it advances and
            // wraps after 498. Example: the first drop after a pause gets queue 2500 and leaves
            // the counter at 1; a drop within 60 s then increments it to 2 and gets 2502.
            if ( EvilTimer.gameplayTimer.time > lastDecalDrop + 60 )
            {
                progressiveDepthIndex = 0;
            }
            else
            {
                progressiveDepthIndex++;
                if ( progressiveDepthIndex > 498 )
                    progressiveDepthIndex = 0;
            }

            myMaterial.renderQueue = 2500 + progressiveDepthIndex++;

            lastDecalDrop = EvilTimer.gameplayTimer.time;
        }

        for ( var i = 0; i < particleSystemsToStop.Count; i++ )
        {
            particleSystemsToStop[i].transform.localScale = new Vector3( radius, radius, 1 );
            // Emission scales with area: a base rate of 10 at radius 2 becomes 40.
            var numToEmit = particleSystemsEmissionRates[i] * (radius * radius);

            var emission = particleSystemsToStop[i].emission;
            var rate = emission.rateOverTime;
            rate.constantMax = numToEmit;
            // The curve is a struct copy, so it is written back for the new rate to take effect.
            emission.rateOverTime = rate;

            particleSystemsToStop[i].transform.localPosition = new Vector3( 0, 0, hit.distance + 0.2f );
            var shape = particleSystemsToStop[i].shape;
            shape.length = hit.distance;
        }


        decalEnabled = true;
        for ( var i = 0; i < particleSystemsToStop.Count; i++ )
        {
            particleSystemsToStop[i].Play( true );
        }

        if ( areaTraps != null )
        {
            for ( var i = 0; i < areaTraps.Length; i++ )
            {
                areaTraps[i].disabled = false;
            }
        }
    }

    public void setFadeTimes( float startFade, float endFade )
    {
        fadeStartTime = startFade;
        fadeEndTime = endFade;
    }

    private void Update()
    {
        // Seconds since setRadius.
        var timer = EvilTimer.gameplayTimer.time - startTime;

        // Clearing decalEnabled makes the stop run only once.
        if ( decalEnabled && timer >= fadeStartTime )
        {
            decalEnabled = false;
            for ( var i = 0; i < particleSystemsToStop.Count; i++ )
            {
                particleSystemsToStop[i].Stop( true );
            }

            if ( areaTraps != null )
            {
                for ( var i = 0; i < areaTraps.Length; i++ )
                {
                    areaTraps[i].disabled = true;
                }
            }
        }

        // Alpha is interpolated over fadeStartTime to fadeEndTime from startingAlpha to 0 and is
        // written every frame.
        var alpha = UtilityMethods.lerpProportion( fadeStartTime, fadeEndTime, startingAlpha, 0, timer );
        if ( myMaterial != null )
        {
            myMaterial.SetColor( colorPropertyId, new Color( baseColor.r, baseColor.g, baseColor.b, alpha ) );
        }
    }

    /// <summary>
    /// Looks up the material only once; later calls keep the cached one. A renderer takes priority,
    /// then the decal mesh, then the projector; the last two get a new Material copy that is
    /// assigned back, so fading this instance leaves the source material unchanged.
    /// </summary>
    private void getMaterial()
    {
        if ( myMaterial == null )
        {
            if ( myRenderer != null )
            {
                if ( duplicateMaterial )
                    myMaterial = myRenderer.material;
                else
                    myMaterial = myRenderer.sharedMaterial;
            }
            else if ( decalSystem != null )
            {
                myMaterial = new Material( decalSystem.myMeshRenderer.material );
                decalSystem.myMeshRenderer.material = myMaterial;
            }
            else if ( projector != null )
            {
                myMaterial = new Material( projector.material );
                projector.material = myMaterial;
            }

            if ( myMaterial != null )
            {
                var shaderProperty = GameOptions.shaderPropertyId_TintColor;
                if ( myMaterial.HasProperty( shaderProperty ) )
                {
                    colorPropertyId = shaderProperty;
                }

                // The Color id is checked after the TintColor id, so it wins when a shader has
                // both; baseColor keeps the RGB that fading preserves.
                shaderProperty = GameOptions.shaderPropertyId_Color;
                if ( myMaterial.HasProperty( shaderProperty ) )
                {
                    colorPropertyId = shaderProperty;
                }

                baseColor = myMaterial.GetColor( colorPropertyId );
            }
        }
    }
}
