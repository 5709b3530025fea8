/*
 * Plays a sprite-sheet animation by sliding a material's texture offset one frame width at a time
 * on the gameplay timer. A frame advances once more than frameTime has passed since the last frame
 * was applied, and what happens after the last frame depends on cycleType. Pool activation resets
 * the starting frame, and activateSingleShot starts a OneShotManual run. When manuallySlided stops
 * Update, setFrame can be called directly instead.
 */
using UnityEngine;

public class FrameUvSlider : MonoBehaviour
{
    public enum CycleType
    {
        MustBeFixed,
        Looping,
        OneShotAndRecycle,
        OneShotManual,
    }

    public bool recycledByAnotherScript = false;
    public int numberOfFrames = 0;
    float lastFrame = 0;
    public float frameTime = 0;
    int frame = 0;

    public bool oneShotSlide = false;
    public FrameUvSlider.CycleType cycleType = CycleType.MustBeFixed;
    public bool manuallySlided = false;

    int texturePropertyId;
    Material myMaterial;
    float uvShift;

    public int startingfFrame = 0;
    public bool randomStartingFrame = false;

    [Space(10)]
    public bool materialFeededExternally = false;
    Renderer myRenderer;
    EffectRecycler myRecycler;
    bool singleShotManualCycleActive = false;
    public bool duplicateMaterial = true;

    void Awake()
    {
        texturePropertyId = GameOptions.shaderPropertyId_MainTex;
        myRenderer = GetComponent<Renderer>();
    }

    private void Start()
    {
        // Width of one frame in UV space; with 4 frames, frame 2 sits at u offset 0.5.
        uvShift = 1f / numberOfFrames;
        myRecycler = GetComponent<EffectRecycler>();

        PooledObjectControllerBehaviour poc = GetComponent<PooledObjectControllerBehaviour>();
        // The pool controller may sit on the direct parent; without one, activation never resets
        // the frame.
        if (poc == null && transform.parent != null)
        {
            poc = transform.parent.GetComponent<PooledObjectControllerBehaviour>();
        }

        if (poc == null)
        {
            return;
        }

        poc.onActivation += onObjectActivated;
    }

    private void onObjectActivated(PooledObjectControllerBehaviour myself)
    {
        if (randomStartingFrame)
        {
            // Random.Range with int arguments excludes the upper bound, so the result is any frame
            // from 0 to numberOfFrames-1.
            frame = Random.Range(0, numberOfFrames);
        }
        else
        {
            frame = startingfFrame;
        }
        setFrame(frame);
    }

    //Use with OneShotManual
    public void activateSingleShot()
    {
        if (cycleType != FrameUvSlider.CycleType.OneShotManual)
        {
            // A mismatch is only logged; the run is still armed.
            Debug.LogError("Wrong slider type for this use!");
        }

        singleShotManualCycleActive = true;
        frame = 0;
        setFrame(frame);
    }

    private void Update()
    {
        if (GamePlayManager.gamePaused || manuallySlided)
        {
            return;
        }

        if (cycleType == FrameUvSlider.CycleType.OneShotManual)
        {
            if (!singleShotManualCycleActive)
            {
                return;
            }

            if (EvilTimer.gameplayTimer.time - lastFrame > frameTime)
            {
                // After the last frame the counter goes back to 0 without calling setFrame, so the
                // last frame stays visible until the next run.
                if (frame + 1 >= numberOfFrames)
                {
                    frame = 0;
                    singleShotManualCycleActive = false;
                    return;
                }
                else
                {
                    frame++;
                }

                setFrame(frame);
            }

            return;
        }

        if (EvilTimer.gameplayTimer.time - lastFrame > frameTime)
        {
            if (frame + 1 >= numberOfFrames)
            {
                switch (cycleType)
                {
                    case FrameUvSlider.CycleType.MustBeFixed:
                        // With oneShotSlide set, the frame stays on the last one and setFrame
                        // keeps re-applying it every frameTime.
                        if (!oneShotSlide)
                        {
                            frame = 0;
                        }
                        break;
                    case FrameUvSlider.CycleType.Looping:
                        frame = 0;
                        break;
                    case FrameUvSlider.CycleType.OneShotAndRecycle:
                        // When another script handles recycling, the last frame is held and
                        // re-applied, as with a fixed slide.
                        if (recycledByAnotherScript)
                        {

                        }
                        else
                        {
                            if (myRecycler != null)
                            {
                                myRecycler.recycleMe();
                            }
                            else
                            {
                                Debug.LogError("Missing Recycler for " + SceneManager.GetRootGameObject(transform).name);
                            }
                            // Returns without calling setFrame, since the object has just been
                            // handed to recycling.
                            return;
                        }
                        break;
                }
            }
            else
            {
                frame++;
            }

            setFrame(frame);
        }
    }

    public void setFrame(int switchToFrame)
    {
        if (!materialFeededExternally)
        {
            getMaterial();
        }
        // Without a material the call returns before lastFrame is updated, so Update tries again
        // on the next frame.
        if (!myMaterial)
        {
            return;
        }

        myMaterial.SetTextureOffset(texturePropertyId, new Vector2(switchToFrame * uvShift, 0));
        lastFrame = EvilTimer.gameplayTimer.time;
    }



    public void feedMaterial(Material mat)
    {
        myMaterial = mat;
    }

    private void getMaterial()
    {
        if (myMaterial == null && myRenderer != null)
        {
            // Renderer.material gives this renderer its own copy, so the offset does not move
            // other users of the asset; sharedMaterial changes them all.
            if (duplicateMaterial)
            {
                myMaterial = myRenderer.material;
            }
            else
            {
                myMaterial = myRenderer.sharedMaterial;
            }
        }
    }
}
