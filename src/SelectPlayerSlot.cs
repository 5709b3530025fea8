/*
 * Blinks an aura for a selected player slot. selection enables the aura, stores the color and
 * resets the interval. Update then flips a phase each time the interval passes on the interface
 * timer, painting the color on one phase and white on the other.
 */
using UnityEngine;

public class SelectPlayerSlot : MonoBehaviour
{
    public UITexture[] cursorSlots;
    public GameObject aura;
    public string prefabName;

    public bool selected;
    private float selectionTime;
    private bool showing;

    private Color color;
    private float deltaTime;

    private void Start()
    {
        for (int i = 0; i < cursorSlots.Length; i++)
        {
            cursorSlots[i].mainTexture = null;

        }
        selectionTime = EvilTimer.interfaceTimer.time;
    }

    public void selection(Color color)
    {
        selected = true;
        this.color = color;
        aura.GetComponent<UIWidget>().enabled = true;
        // Each white phase halves this value: 0.2, 0.1, 0.05, 0.025, 0.0125, then 0.00625 is below
        // 0.01, so after five white flashes the aura stays on the color.
        deltaTime = 0.2f;
    }

    public void deselection()
    {
        selected = false;
        aura.GetComponent<UIWidget>().enabled = false;
    }

    private void Update()
    {
        if (EvilTimer.interfaceTimer.time - selectionTime > deltaTime)
        {
            // The phase keeps toggling while deselected, so a new selection can start on either
            // phase.
            showing = !showing;
            if (selected)
            {
                if (showing || deltaTime<0.01f)
                {
                    aura.GetComponent<UIWidget>().color = color;
                }
                else
                {
                    deltaTime /= 2;
                    aura.GetComponent<UIWidget>().color = Color.white;
                }
            }

            selectionTime = EvilTimer.interfaceTimer.time;
        }

    }
}
