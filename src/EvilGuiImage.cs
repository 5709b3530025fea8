/*
 * Draws a texture into the component's rectangle and, for layout, reports a size worked out from
 * the texture's pixel dimensions. create stores the texture before calling setup, and setImage
 * swaps it afterwards.
 */
using UnityEngine;

/// <summary>
/// A texture stretched over the component; a negative w or h keeps the texture's aspect.
/// </summary>
public class EvilGuiImage : EvilGuiComponent {
    protected Texture2D image;

    public static EvilGuiImage create(string name, Texture2D image, float x, float y, float w, float h, EvilGuiComponent parent = null, Align vertical = Align.Top, Align horizontal = Align.Left) {
        EvilGuiImage img = new EvilGuiImage();
        img.image = image;
        img.setup(name, x, y, w, h, parent, vertical, horizontal);
        return img;
    }

    public void setImage(Texture2D newImage) {
        image = newImage;
    }

    protected override Vector2 measure(float pw, float ph, bool autoWidth, bool autoHeight, Rect area) {
        // Without a usable texture the given size is kept, with negative sides clamped to zero.
        if (image == null || image.width == 0 || image.height == 0)
            return new Vector2(Mathf.Max(pw, 0f), Mathf.Max(ph, 0f));

        // A free side follows the fixed one through the aspect: a 200x100 texture (aspect 2) with
        // height 50 gets width 100, and with width 300 gets height 150. With both sides free, the
        // texture's own pixel size is used.
        float aspect = image.width / (float)image.height;
        if (autoWidth && autoHeight)
            return new Vector2(image.width, image.height);
        if (autoWidth)
            return new Vector2(ph * aspect, ph);
        if (autoHeight)
            return new Vector2(pw, pw / aspect);
        return new Vector2(pw, ph);
    }

    protected override void drawContent() {
        if (image != null)
            GUI.DrawTexture(screenRect, image);
    }
}
