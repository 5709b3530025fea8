using UnityEngine;

/// <summary>
/// An invisible area holding other components. With a layout it places its children itself:
/// HorizontalDistributed gives each child an equal slot across the width, in order of creation,
/// and aligns it in the slot with the layout's alignment.
/// </summary>
public class EvilGuiContainer : EvilGuiComponent {
    public enum ContainerLayout {
        None,
        HorizontalDistributed
    }

    protected ContainerLayout layout = ContainerLayout.None;

    public static EvilGuiContainer create(string name, float x, float y, float w, float h, EvilGuiComponent parent = null, Align vertical = Align.Top, Align horizontal = Align.Left) {
        EvilGuiContainer container = new EvilGuiContainer();
        container.setup(name, x, y, w, h, parent, vertical, horizontal);
        return container;
    }

    public void setLayout(ContainerLayout newLayout, Align align) {
        layout = newLayout;
        if (layout == ContainerLayout.HorizontalDistributed) {
            foreach (EvilGuiComponent child in children)
                child.horizontalAlign = align;
        }
        refresh();
    }

    internal override Rect childArea(EvilGuiComponent child) {
        if (layout != ContainerLayout.HorizontalDistributed || children.Count == 0)
            return screenRect;

        int index = 0;
        foreach (EvilGuiComponent c in children) {
            if (c.creationOrder < child.creationOrder)
                index++;
        }
        float slot = screenRect.width / children.Count;
        return new Rect(screenRect.x + slot * index, screenRect.y, slot, screenRect.height);
    }

    protected override void drawContent() {
    }
}
