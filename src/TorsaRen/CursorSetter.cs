/*
 * Sets the mouse cursor to the serialized texture every frame, with the hotspot at the texture's
 * top-left corner and automatic cursor mode.
 */
using UnityEngine;

namespace TorsaRen
{
    public class CursorSetter : SGBehaviour
    {
        [SerializeField]
        private Texture2D cursorTexture_SetTextureInCursorModeWithReadWriteEnabled;

        // Event
        private void Update()
        {
            Cursor.SetCursor(cursorTexture_SetTextureInCursorModeWithReadWriteEnabled, Vector2.zero, CursorMode.Auto);
        }
    }
}
