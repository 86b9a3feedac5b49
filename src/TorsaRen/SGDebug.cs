/*
 * Debug tools gated by a static DebugOn flag that SetDebugMode sets; while it is off, AddPoint,
 * WriteInConsole and the Space-held shortcuts do nothing. AddPoint spawns a colored marker prefab
 * loaded from Resources. WriteInConsole writes to the Text on a GameObject named Console.
 * HandleTimeScale maps key combinations to SGTime.Scale. The prefab, the point container and the
 * console Text sit in static fields, so every instance shares them.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TorsaRen
{
    public class SGDebug : SGBehaviour
    {

        private static Text console;

        public static bool DebugOn { get; private set; }

        public const string MissingWord = "_MissingWord";

        public static void AddPoint(Vector3 pos, Color color = default(Color), Transform parent = null)
        {
            if (SGDebug.DebugOn)
            {
                // The prefab and the container that holds points without an explicit parent are
                // created on first use and then reused.
                if (debugPoint == null)
                {
                    debugPoint = Resources.Load("TorsaRen/DebugPoint") as GameObject;
                }
                if (pointContainer == null)
                {
                    pointContainer = new GameObject();
                }

                parent = parent == null ? pointContainer.transform : parent;

                GameObject point = Instantiate(debugPoint);
                point.transform.SetParent(parent);
                point.transform.position = pos;
                // default(Color) is transparent black (0,0,0,0), so both an omitted color and an
                // explicit Color.clear become red.
                color = color == default(Color) ? Color.red : color;
                point.GetComponent<SpriteRenderer>().color = color;
            }
        }

        private static GameObject debugPoint;
        private static GameObject pointContainer;

        public static void HandleTimeScale()
        {
            // Needs debug mode on, Space and T held, and a keypad digit pressed this frame; for
            // example, Keypad3 gives 0.3, Keypad0 gives 0 and Keypad9 gives 1. It reads
            // GetKeyDown, so it must be polled every frame.
            if (IsPressing)
            {
                if (Input.GetKey(KeyCode.T))
                {
                    if (Input.GetKeyDown(KeyCode.Keypad0))
                    {
                        SGTime.Scale = 0;
                    }
                    if (Input.GetKeyDown(KeyCode.Keypad1))
                    {
                        SGTime.Scale = 0.05f;
                    }
                    if (Input.GetKeyDown(KeyCode.Keypad2))
                    {
                        SGTime.Scale = 0.2f;
                    }
                    if (Input.GetKeyDown(KeyCode.Keypad3))
                    {
                        SGTime.Scale = 0.3f;
                    }
                    if (Input.GetKeyDown(KeyCode.Keypad4))
                    {
                        SGTime.Scale = 0.4f;
                    }

                    if (Input.GetKeyDown(KeyCode.Keypad5))
                    {
                        SGTime.Scale = 0.5f;
                    }
                    if (Input.GetKeyDown(KeyCode.Keypad6))
                    {
                        SGTime.Scale = 0.6f;
                    }
                    if (Input.GetKeyDown(KeyCode.Keypad7))
                    {
                        SGTime.Scale = 0.7f;
                    }
                    if (Input.GetKeyDown(KeyCode.Keypad8))
                    {
                        SGTime.Scale = 0.8f;
                    }
                    if (Input.GetKeyDown(KeyCode.Keypad9))
                    {
                        SGTime.Scale = 1;
                    }
                }
            }
        }

        public static bool IsPressing
        {
            get
            {
                // Space is read only while debug mode is on; otherwise every Space-gated shortcut
                // stays off.
                return DebugOn ? Input.GetKey(KeyCode.Space) : false;
            }
        }

        private void Update()
        {
            if (IsPressing)
            {
                if (Input.GetKeyDown(KeyCode.G))
                {
                    // FindObjectsOfType walks every active MonoBehaviour, so the count runs only
                    // on the G press.
                    Debug.Log("Total monobehaviour in scene = " + FindObjectsOfType(typeof(MonoBehaviour)).Length);
                }
            }
        }

        public static void SetDebugMode(bool activated)
        {
            DebugOn = activated;
        }

        public static void WriteInConsole(string txt, bool addLine = false)
        {
            if (SGDebug.DebugOn)
            {
                // The name lookup repeats on each call until a Console object with a Text is
                // found, and is then cached.
                if (console == null)
                {
                    GameObject go = GameObject.Find("Console");
                    if (go != null) { console = go.GetComponent<Text>(); }
                }

                if (console != null)
                {
                    // With addLine the text is appended on a new line; otherwise the whole console
                    // text is replaced.
                    if (addLine)
                    {
                        console.text += "\n" + txt;
                    }
                    else
                    {
                        console.text = txt;
                    }


                }
            }
        }
    }
}
