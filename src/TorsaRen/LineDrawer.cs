/*
 * Draws one colored line between two points after the attached camera renders, using low-level GL
 * calls and a material built in Awake. Callers set the endpoints with SetPoints and turn drawing
 * on through Activated, which starts false. HideWhenGamePaused suppresses the line while
 * GlobalManager reports the game as paused.
 */
using UnityEngine;

namespace TorsaRen
{
    /// <summary>
    /// Unity calls OnPostRender only on components attached to a camera.
    /// </summary>
    [RequireComponent (typeof (Camera))]
    public class  LineDrawer  :  SGBehaviour
    {
        [SerializeField] private Color color;
     
        Vector3 pointA;
        Vector3 pointB;
     
        Material mat;
        Material lineMaterial;
     
        #region Property
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// Serialized color captured in Awake, so callers can restore it after changing Color.
        /// </summary>
        public Color ColorOrigin { get; private set; }
        
        public bool Activated { get; set; }
        public bool HideWhenGamePaused { get; set; }

        #endregion
        #region Override Monobehaviour
        
        protected override void Awake()
        {
            // Builds the material once with Unity's built-in colored shader. HideAndDontSave keeps
            // it out of the hierarchy and out of saved scenes.
            if (!lineMaterial)
            {
                Shader shader = Shader.Find("Hidden/Internal-Colored");
                lineMaterial = new Material (shader);
                lineMaterial.hideFlags = HideFlags.HideAndDontSave;

                // Turn on alpha blending
                lineMaterial.SetInt ("_SrcBlend", (int)UnityEngine.Rendering.BlendMode.SrcAlpha);
                lineMaterial.SetInt ("_DstBlend", (int)UnityEngine.Rendering.BlendMode.OneMinusSrcAlpha);
                
                // Turn off backface culling and depth writes
                lineMaterial.SetInt ("_Cull", (int)UnityEngine.Rendering.CullMode.Off);
                lineMaterial.SetInt ("_ZWrite", 0);
            }
            
            ColorOrigin = color;
        }

        /// <summary>
        /// Runs after each render of the camera, so points passed to SetPoints show up on the next
        /// rendered frame.
        /// </summary>
        private void OnPostRender()
        {
            if(Activated)
                // Draw the line only if the line is activated
                if (!HideWhenGamePaused || !GlobalManager.GamePaused)
                {
                    GL.Begin (GL.LINES);
                    // SetPass selects the blended, unculled material for the vertices that follow.
                    lineMaterial.SetPass (0);
                    GL.Color (color);
                    GL.Vertex3 (pointA.x, pointA.y, pointA.z); // x, y, and z of the start of the line
                    GL.Vertex3 (pointB.x, pointB.y, pointB.z); // x, y, and z of the end of the line
                    GL.End ();
                }
        }

        #endregion
        #region Other method

        public void SetPoints (Vector3 a, Vector3 b)
        {
            pointA = a;
            pointB = b;
        }
        #endregion
    }
}
