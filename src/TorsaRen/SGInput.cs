using System;
using System.Collections.Generic;
using UnityEngine;

namespace TorsaRen
{
    /// <summary>
    /// Help SG library to handle input
    /// </summary>
    public class SGInput
    {
        /// <summary>
        /// Automatic unique input representing a huge clause OR between all
        /// inputs created by the developer.
        /// Ex : This can translate to Keys A and Z pressed
        /// </summary>
        public const string Any = "any";

        /// <summary>
        /// Automatic unique input status strings
        /// </summary>
        public const string Down = "Down";

        /// <summary>
        /// Automatic unique input direction (or status) strings
        /// </summary>
        public const string Left = "Left";

        /// <summary>
        /// Automatic unique input for Mouse JoyAxis
        /// </summary>
        public const string MouseX = "Mouse X";

        /// <summary>
        /// Automatic unique input for Mouse JoyAxis
        /// </summary>
        public const string MouseY = "Mouse Y";

        /// <summary>
        /// Automatic unique input for Default mouse wheel
        /// </summary>
        public const string MouseWheel = "Mouse ScrollWheel";

        /// <summary>
        /// Automatic unique input for pausing the game
        /// </summary>
        public const string Pause = "Pause";

        /// <summary>
        /// Automatic unique input for the ingame prompt
        /// </summary>
        public const string Prompt = "Prompt";

        /// <summary>
        /// Automatic unique input direction (or status) strings
        /// </summary>
        public const string Right = "Right";

        /// <summary>
        /// Automatic unique input direction (or status) strings
        /// </summary>
        public const string Up = "Up";
        

        /// <summary>
        /// Bindings are static, so they are shared by every caller and survive scene changes. One
        /// id can hold a key binding and a mouse binding at the same time.
        /// </summary>
        static Dictionary<string, KeyCode[]> bindingKey = new Dictionary<string, KeyCode[]>();

        static Dictionary<string, SGMouseButton[]> bindingMouse = new Dictionary<string, SGMouseButton[]>();

        /// <summary>
        /// Check if any mouse button are down
        /// </summary>
        public static bool AnyMouseButtonDown
        {
            get
            {
                // Every SGMouseButton value is passed straight to Unity as its mouse button index.
                foreach (SGMouseButton mouseBtn in Enum.GetValues(typeof(SGMouseButton)))
                {
                    if (Input.GetMouseButtonDown((int)mouseBtn))
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// Set a new input (binding with keyCode) on a id
        /// </summary>
        /// <param name="id">ID of the input</param>
        /// <param name="keyCode">Any numbers of keys pressed for the input</param>
        public static void SetBinding(string id, params KeyCode[] keyCode)
        {
            // Replaces any earlier key binding for id; a mouse binding under the same id is kept.
            bindingKey[id] = keyCode;
        }

        /// <summary>
        /// Set a new input (binding with mouse) on a id
        /// </summary>
        /// <param name="id">ID of the input</param>
        /// <param name="mouseBtn">Mouse buttons pressed for the input</param>
        public static void SetBinding(string id, params SGMouseButton[] mouseBtn)
        {
            bindingMouse[id] = mouseBtn;
        }

        /// <summary>
        /// Get the KeyCode for a binding
        /// </summary>
        /// <param name="id">ID of the input</param>
        /// <param name="inputIndex">Index if you have several inputs in the same binding.</param>
        /// <returns>KeyCode linked to the input</returns>
        public static KeyCode GetKeyCode(string id, int inputIndex = 0)
        {
            // Throws KeyNotFoundException for an id with no key binding, and
            // IndexOutOfRangeException when inputIndex is past the bound keys.
            return bindingKey[id][inputIndex];
        }

        /// <summary>
        /// Get the mouse button for input
        /// </summary>
        /// <param name="id">ID of the input</param>
        /// <param name="inputIndex">Index if you have several inputs in the same binding.</param>
        /// <returns>Mouse button linked to the input</returns>
        public static SGMouseButton GetMouseBtn(string id, int inputIndex = 0)
        {
            return bindingMouse[id][inputIndex];
        }

        /// <summary>
        /// Get the down state of an given input
        /// </summary>
        /// <param name="id">ID of the input</param>
        /// <param name="blockIfGamePaused">TRUE if this input is forbidden when game is paused</param>
        /// <returns>TRUE if this input is in the down state</returns>
        public static bool GetDown(string id, bool blockIfGamePaused = true)
        {
            // The pause check comes first, so while paused even Any returns false unless
            // blockIfGamePaused is false.
            if (GlobalManager.GamePaused && blockIfGamePaused)
            {
                return false;
            }

            // Any relies on Unity's anyKeyDown rather than on the bindings, so it also fires for
            // keys and buttons that were never bound.
            if (id == Any && Input.anyKeyDown)
            {
                return true;
            }

            // An id bound in both dictionaries fires on either a key or a mouse button.
            if (bindingKey.ContainsKey(id))
            {
                for (int i = 0; i < bindingKey[id].Length; i++)
                {
                    if (Input.GetKeyDown(bindingKey[id][i]))
                    {
                        return true;
                    }
                }
            }

            if (bindingMouse.ContainsKey(id))
            {
                for (int i = 0; i < bindingMouse[id].Length; i++)
                {
                    if (Input.GetMouseButtonDown((int)bindingMouse[id][i]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get the hold state of an given input
        /// </summary>
        /// <param name="id">ID of the input</param>
        /// <param name="blockIfGamePaused">TRUE if this input is forbidden when game is paused</param>
        /// <returns>TRUE if this input is held</returns>
        public static bool GetHold(string id, bool blockIfGamePaused = true)
        {
            if (GlobalManager.GamePaused && blockIfGamePaused)
            {
                return false;
            }

            // As in GetDown, Any here uses Unity's anyKey and ignores the bindings.
            if (id == Any && Input.anyKey)
            {
                return true;
            }

            if (bindingKey.ContainsKey(id))
            {
                for (int i = 0; i < bindingKey[id].Length; i++)
                {
                    if (Input.GetKey(bindingKey[id][i]))
                    {
                        return true;
                    }
                }
            }

            if (bindingMouse.ContainsKey(id))
            {
                for (int i = 0; i < bindingMouse[id].Length; i++)
                {
                    if (Input.GetMouseButton((int)bindingMouse[id][i]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get the input name
        /// </summary>
        /// <param name="id">ID of an input</param>
        /// <param name="compact">TRUE if we want a compact input name (Ex : "L.Click") </param>
        /// <param name="alernativeInputIndex">The index if this input has more than one input associated</param>
        /// <returns>The name of the input</returns>
        public static string GetInputName(string id, bool compact = true, int alernativeInputIndex = 0)
        {
            // Key bindings are checked first, so an id bound to both a key and a mouse button is
            // named after the key.
            if (bindingKey.ContainsKey(id))
            {
                KeyCode keycode = GetKeyCode(id, alernativeInputIndex);

                // When the name starts with Alpha, those five letters are cut off and the rest is
                // returned. This happens even when compact is false, and before the compact
                // switch.
                if (keycode.Str().StartsWith("Alpha"))
                {
                    return keycode.Str().Remove(0, 5);
                }

                if (compact)
                {
                    switch (keycode)
                    {
                        case KeyCode.RightArrow: return "Right";
                        case KeyCode.LeftArrow: return "Left";
                        case KeyCode.LeftControl: return "Ctrl";
                        case KeyCode.RightControl: return "CtrlR";
                        case KeyCode.LeftShift: return "Shift";
                        case KeyCode.RightShift: return "ShiftR";
                    }
                }

                return keycode.Str().CamelSpace();
            }

            if (bindingMouse.ContainsKey(id))
            {
                SGMouseButton mouseBtn = GetMouseBtn(id, alernativeInputIndex);

                switch (mouseBtn)
                {
                    case SGMouseButton.Left: return compact ? "L.Click" : "Left Mouse Button";
                    case SGMouseButton.Right: return compact ? "R.Click" : "Right Mouse Button";
                    case SGMouseButton.Wheel: return compact ? "Wheel" : "Mouse Wheel";
                }

                return mouseBtn.Str();
            }

            // An id bound nowhere gets "None" instead of throwing.
            return "None";
        }

        /// <summary>
        /// Get the up state of an given input
        /// </summary>
        /// <param name="id">ID of the input</param>
        /// <returns>TRUE if this input is in the up state</returns>
        public static bool GetUp(string id)
        {
            // Unlike GetDown and GetHold, this ignores pause and has no Any shortcut. Any only
            // matches here if it was bound explicitly.
            if (bindingKey.ContainsKey(id))
            {
                for (int i = 0; i < bindingKey[id].Length; i++)
                {
                    if (Input.GetKeyUp(bindingKey[id][i]))
                    {
                        return true;
                    }
                }
            }

            if (bindingMouse.ContainsKey(id))
            {
                for (int i = 0; i < bindingMouse[id].Length; i++)
                {
                    if (Input.GetMouseButtonUp((int)bindingMouse[id][i]))
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Get the first input in the whole list of id with the down stat
        /// </summary>
        /// <param name="ids">Array containing a list of ID</param>
        /// <returns>The ID  of the (most-top) key/buttond/axis down. Returns string.Empty if nne of the input are down</returns>
        public static string GetWhichIsDown(string[] ids)
        {
            // Array order is priority: the first id that is down wins, with paused input blocked.
            // An empty array, or no input down, returns string.Empty.
            for (int i = 0; i < ids.Length; i++)
            {
                if (SGInput.GetDown(ids[i], true))
                {
                    return ids[i];
                }
            }

            return string.Empty;
        }
    }
    
}
