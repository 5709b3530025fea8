/*
 * Sets the texture of the GUI image named by Name and sizes it from Width, Height and Relative.
 * With Fade on, the image goes transparent and fades in over FadeInTime. It is then told to
 * disappear using StayTime and FadeOutTime, and a timer of their sum propagates onDisappear: for
 * FadeInTime 1, StayTime 2 and FadeOutTime 0.5, that fires 3.5 seconds after activation. Without
 * Fade, the image changes at once and nothing propagates.
 */
using UnityEngine;

/// <summary>
/// LEBSetGuiImage
/// </summary>
[System.Serializable]
public class LEBSetGuiImage : LEBlock
{
    public override void setup()
    {
        addProperty("Name", LEBlockPropertyType.PTString);
        addProperty("Image", LEBlockPropertyType.PTString);
        addProperty("Fade", LEBlockPropertyType.PTBool);
        addProperty("FadeInTime", LEBlockPropertyType.PTFloat);
        addProperty("StayTime", LEBlockPropertyType.PTFloat);
        addProperty("FadeOutTime", LEBlockPropertyType.PTFloat);
        addProperty("Relative", LEBlockPropertyType.PTBool);
        addProperty("Width", LEBlockPropertyType.PTFloat);
        addProperty("Height", LEBlockPropertyType.PTFloat);

        // output
        addSocket("onDisappear", LESocketType.Multiple, null, LESocketMode.Out);
    }

    public override bool onActivate()
    {
        EvilGuiImage image = EvilGui.Self.getComponent<EvilGuiImage>(this.getPropertyString("Name"));

        float time = this.getPropertyFloat("FadeInTime");
        string imgName = this.getPropertyString("Image");

        if (this.getPropertyBool("Fade"))
        {
            // The image starts from zero alpha, so appear fades it in from fully transparent.
            image.setAlpha(0.0f, true);

            // Load failures are swallowed. A missing texture leaves the previous image in place,
            // but the fade sequence still runs.
            try
            {
                Texture2D tex = ResourceManager.loadTexture(imgName);
                if (tex != null)
                {
                    image.setImage(tex);
                    resize(image);
                }
            }
            catch
            {
            }

            image.appear(time);

            Easing.easeFloat(0.0f, 1.0f, time, EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete(delegate (Easing es)
            {
                image.disappear(this.getPropertyFloat("FadeOutTime"), this.getPropertyFloat("StayTime"));
                Easing.easeFloat(0.0f, 1.0f, this.getPropertyFloat("FadeOutTime") + this.getPropertyFloat("StayTime"), EasingType.Linear, RenderTimerType.UnityUpdate).setOnEasingComplete(delegate (Easing _es)
                {
                    this.propagate("onDisappear");
                });
            });
        }
        else
        {
            try
            {
                // This path loads straight from Resources instead of going through
                // ResourceManager.
                Texture2D tex = (Texture2D)Resources.Load(imgName);
                if (tex != null)
                {
                    image.setImage(tex);
                    resize(image);
                }
            }
            catch
            {
            }
        }

        return false;
    }

    private void resize(EvilGuiImage image)
    {
        if(this.getPropertyBool("Relative"))
        {
            image.setCoordsType(EvilGuiComponent.CoordsType.Relative);
        }
        else
        {
            image.setCoordsType(EvilGuiComponent.CoordsType.Absolute);
        }

        image.w = this.getPropertyFloat("Width");
        image.h = this.getPropertyFloat("Height");

        // The parent is refreshed on the next frame, after the new size and coordinate type have
        // been set.
        Easing.easeNextFrame(string.Empty, delegate(Easing es)
        {
            if (image.parentComponent != null)
            {
                image.parentComponent.refresh();
            }
        }, RenderTimerType.UnityUpdate);
    }

    public override string stringInfo()
    {
        return "SetGuiImage: " + getPropertyString("Name") + "\n" + getPropertyString("Image");
    }

    public override void reset(bool reinitialize)
    {
    }
}
