// Stand-in for the Unity engine: IMGUI events (Event, EventType, EventModifiers) and GUIUtility.
using System;

namespace UnityEngine {

    public enum EventType {
        MouseDown = 0,
        MouseUp = 1,
        MouseMove = 2,
        MouseDrag = 3,
        KeyDown = 4,
        KeyUp = 5,
        ScrollWheel = 6,
        Repaint = 7,
        Layout = 8,
        DragUpdated = 9,
        DragPerform = 10,
        Ignore = 11,
        Used = 12,
        ValidateCommand = 13,
        ExecuteCommand = 14,
        DragExited = 15,
        ContextClick = 16,
        MouseEnterWindow = 20,
        MouseLeaveWindow = 21
    }

    [Flags]
    public enum EventModifiers {
        None = 0,
        Shift = 1,
        Control = 2,
        Alt = 4,
        Command = 8,
        Numeric = 16,
        CapsLock = 32,
        FunctionKey = 64
    }

    // Each GUI pass has one event. By default it is a Repaint event with the mouse where Input says;
    // a host may instead assign Event.current before a frame (a MouseDown, a KeyDown...), which is then
    // the event of the next pass only.
    public sealed class Event {
        static Event s_Current;
        static bool s_SetByHost;

        EventType m_Type = EventType.Layout;
        EventType m_RawType = EventType.Layout;
        Vector2 m_MousePosition;

        public KeyCode keyCode;
        public char character;
        public Vector2 delta;
        public int button;
        public int clickCount;
        public EventModifiers modifiers;

        public Event() { }

        public Event(Event other) {
            m_Type = other.m_Type;
            m_RawType = other.m_RawType;
            m_MousePosition = other.m_MousePosition;
            keyCode = other.keyCode;
            character = other.character;
            delta = other.delta;
            button = other.button;
            clickCount = other.clickCount;
            modifiers = other.modifiers;
        }

        public static Event current {
            get {
                GUI.BeginPass();
                return s_Current;
            }
            set {
                s_Current = value;
                s_SetByHost = true;
            }
        }

        internal static void BeginPass() {
            if (s_SetByHost && s_Current != null) {
                s_SetByHost = false;
                return;
            }
            s_SetByHost = false;
            Vector3 mouse = Input.mousePosition;
            s_Current = new Event { type = EventType.Repaint };
            s_Current.m_MousePosition = new Vector2(mouse.x, Screen.height - mouse.y);
        }

        public EventType type {
            get { return m_Type; }
            set { m_Type = value; m_RawType = value; }
        }

        // The type the event was created with, even once Use() has made it Used.
        public EventType rawType { get { return m_RawType; } }

        // The current event's mouse position is local to the window, group or scroll view being drawn.
        public Vector2 mousePosition {
            get {
                if (this != s_Current) return m_MousePosition;
                Vector2 o = GUILayoutUtility.Origin;
                return new Vector2(m_MousePosition.x - o.x, m_MousePosition.y - o.y);
            }
            set { m_MousePosition = value; }
        }

        // The position in GUI screen coordinates (top-left origin), whatever is being drawn.
        internal Vector2 screenMousePosition { get { return m_MousePosition; } }

        public bool shift {
            get { return (modifiers & EventModifiers.Shift) != 0; }
            set { modifiers = value ? modifiers | EventModifiers.Shift : modifiers & ~EventModifiers.Shift; }
        }

        public bool control {
            get { return (modifiers & EventModifiers.Control) != 0; }
            set { modifiers = value ? modifiers | EventModifiers.Control : modifiers & ~EventModifiers.Control; }
        }

        public bool alt {
            get { return (modifiers & EventModifiers.Alt) != 0; }
            set { modifiers = value ? modifiers | EventModifiers.Alt : modifiers & ~EventModifiers.Alt; }
        }

        public bool command {
            get { return (modifiers & EventModifiers.Command) != 0; }
            set { modifiers = value ? modifiers | EventModifiers.Command : modifiers & ~EventModifiers.Command; }
        }

        public bool isKey { get { return m_Type == EventType.KeyDown || m_Type == EventType.KeyUp; } }

        public bool isMouse {
            get {
                return m_Type == EventType.MouseDown || m_Type == EventType.MouseUp || m_Type == EventType.MouseMove
                    || m_Type == EventType.MouseDrag || m_Type == EventType.ContextClick;
            }
        }

        public void Use() { m_Type = EventType.Used; }

        public override string ToString() {
            return isKey ? "Event:" + m_Type + "   Character:" + (int)character + "   Modifiers:" + modifiers + "   KeyCode:" + keyCode
                         : "Event:" + m_Type;
        }
    }

    public class GUIUtility {
        // Rotates what is drawn afterwards by angle degrees around pivot (a point after the current matrix).
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) {
            double rad = angle * Math.PI / 180.0;
            float c = (float)Math.Cos(rad), s = (float)Math.Sin(rad);
            float tx = pivotPoint.x - c * pivotPoint.x + s * pivotPoint.y;
            float ty = pivotPoint.y - s * pivotPoint.x - c * pivotPoint.y;
            // GUI.matrix = (translate(pivot) * rotateZ * translate(-pivot)) * GUI.matrix; only rows 0 and 1 change.
            Matrix4x4 m = GUI.matrix;
            Matrix4x4 r = m;
            r.m00 = c * m.m00 - s * m.m10 + tx * m.m30;
            r.m01 = c * m.m01 - s * m.m11 + tx * m.m31;
            r.m02 = c * m.m02 - s * m.m12 + tx * m.m32;
            r.m03 = c * m.m03 - s * m.m13 + tx * m.m33;
            r.m10 = s * m.m00 + c * m.m10 + ty * m.m30;
            r.m11 = s * m.m01 + c * m.m11 + ty * m.m31;
            r.m12 = s * m.m02 + c * m.m12 + ty * m.m32;
            r.m13 = s * m.m03 + c * m.m13 + ty * m.m33;
            GUI.matrix = r;
        }

        // From the coordinates of what is being drawn (window, group, scroll view) to GUI screen coordinates.
        public static Vector2 GUIToScreenPoint(Vector2 guiPoint) {
            Vector2 o = GUILayoutUtility.Origin;
            Vector3 p = GUI.matrix.MultiplyPoint(new Vector3(guiPoint.x + o.x, guiPoint.y + o.y, 0f));
            return new Vector2(p.x, p.y);
        }
    }
}
