/*
 * Plays an intro as a slideshow of child widgets. Awake makes every child active but transparent,
 * shows the first child and starts a coroutine. The coroutine reveals each next child, hides the
 * previous one and waits frameTimes[i] for child i. Optional callbacks keyed by frame index run as
 * each frame appears, and doneIntro becomes true after the last wait. create instantiates the
 * prefab under the GUI root and installs the callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroGui : MonoBehaviour
{
    public bool doneIntro;

    private IntroGui.OnSequenceFrame onPressToStart;

    private Dictionary<int, IntroGui.OnSequenceFrame> frameEvents = new Dictionary<int, IntroGui.OnSequenceFrame>();

    private Transform[] childs;
    
    /// <summary>
    /// Needs at least as many entries as there are children; for example, three children with {1,
    /// 2, 3} give a six-second intro.
    /// </summary>
    public float[] frameTimes;
    
    public delegate void OnSequenceFrame();

    public static IntroGui create(Dictionary<int, IntroGui.OnSequenceFrame> _frameEvents)
    {
        GameObject gameObject = NGUITools.AddChild(GameOptions.Self.GuiRoot, (GameObject)Resources.Load("Gui/IntroGui"));
        IntroGui component = gameObject.GetComponent<IntroGui>();
        // Replaces whatever Awake saw; AddChild runs Awake before this line, so frame 0's event
        // from _frameEvents is fired here.
        component.frameEvents = _frameEvents;
        IntroGui.OnSequenceFrame onSequenceFrame;
        if (_frameEvents != null && _frameEvents.TryGetValue(0, out onSequenceFrame))
        {
            onSequenceFrame();
        }
        return component;
    }

    private void Awake()
    {
        this.name = this.name.Replace("(Clone)", string.Empty);
        this.childs = new Transform[this.transform.childCount];
        int num = 0;
        foreach (UnityEngine.Object @object in this.transform)
        {
            Transform transform = (Transform)@object;
            this.childs[num] = transform;
            this.childs[num].gameObject.SetActive(true);
            this.childs[num].GetComponent<UIWidget>().alpha = 0f;
            num++;
        }
        // Requires at least one child.
        this.childs[0].GetComponent<UIWidget>().alpha = 1f;
        IntroGui.OnSequenceFrame onSequenceFrame;
        if (this.frameEvents.Count != 0 && this.frameEvents.TryGetValue(0, out onSequenceFrame))
        {
            onSequenceFrame();
        }
        base.StartCoroutine(this.animationCoroutine());
    }

    private void OnDestroy()
    {
        base.StopAllCoroutines();
    }

    private IEnumerator animationCoroutine()
    {
        yield return new WaitForSeconds(this.frameTimes[0]);
        {
            int i = 1;
            while (i < this.childs.Length)
            {
                this.childs[i].GetComponent<UIWidget>().alpha = 1f;
                IntroGui.OnSequenceFrame seq;
                if (this.frameEvents.TryGetValue(i, out seq))
                {
                    seq();
                }
                // The previous child is hidden only after the next one is fully shown and its
                // callback has run, so no frame has both of them transparent.
                this.childs[i - 1].GetComponent<UIWidget>().alpha = 0f;
                yield return new WaitForSeconds(this.frameTimes[i]);
                i++;
            }
        }
        this.doneIntro = true;
        yield break;
    }
}
