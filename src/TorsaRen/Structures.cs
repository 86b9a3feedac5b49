using UnityEngine;
using UnityEngine.UI;

namespace TorsaRen
{
    /// <summary>
    /// Define a camera setup (position and size)
    /// </summary>
    public struct CameraSetup
    {
        public Vector3 Position;
        public float Size;

        public CameraSetup(Vector3 pos, float size)
        {
            this.Position = pos;
            this.Size = size;
        }

        /// <summary>
        /// Default setup to use a 2D camera
        /// </summary>
        public static Vector3 Default = new Vector3(0, 0, -10);

        public override string ToString()
        {
            // For a struct, base.ToString() returns the type name.
            return base.ToString() + ", Position = " + Position + ", Size = " + Size;
        }
    }

    /// <summary>
    /// Set of currenr and total value
    /// </summary>
    [System.Serializable]
    public struct Completion
    {
        /// <summary>
        /// Create a new instance of completion
        /// </summary>
        /// <param name="current"></param>
        /// <param name="total"></param>
        public Completion(float current, float total)
        {
            // Total is not checked. Ratio is computed on each read, for example 3 of 4 gives 0.75,
            // while a Total of 0 gives Infinity, or NaN when Current is also 0.
            this.Current = current;
            this.Total = total;
        }

        /// <summary>
        /// The current value
        /// </summary>
        public float Current { get; set; }
        /// <summary>
        /// The total value
        /// </summary>
        public float Total { get; set; }
        /// <summary>
        /// Ratio betwee the current and total
        /// </summary>
        public float Ratio { get { return Current / Total; } }

        public override string ToString()
        {
            return Current + "/" + Total + " = " + Ratio;
        }
    }

    public struct ImageColor
    {
        public readonly Image image;
        public readonly Color colorBase;

        public ImageColor(Image i)
        {
            image = i;
            // A null image falls back to white, so colorBase always holds a usable color.
            colorBase = i != null ? image.color : Color.white;
        }
    }

    [System.Serializable]
    public struct Quadron
    {
        [SerializeField]
        private Couple x;
        [SerializeField]
        private Couple y;

        public Quadron(Couple pX, Couple pY)
        {
            this.x = pX;
            this.y = pY;
        }

        public Quadron(float xMin, float xMax, float yMin, float yMax)
        {
            this.x = new Couple(xMin, xMax);
            this.y = new Couple(yMin, yMax);
        }

        /// <summary>
        /// Get the first set os coordinate
        /// </summary>
        public Couple X { get { return x; } }
        /// <summary>
        /// Get the second set if coordinate
        /// </summary>
        public Couple Y { get { return y; } }

        /// <summary>
        /// Generate a random vector between the corners of the set of 2 couple[s]
        /// </summary>
        /// <returns>A random vector between the corners</returns>
        public Vector2 Randomize()
        {
            // UnityEngine.Random's float Range can return either bound itself.
            return new Vector2(Random.Range(X.Min, X.Max), Random.Range(Y.Min, Y.Max));
        }

        /// <summary>
        /// Each bound is multiplied separately, for example x (1,3) times 2 gives (2,6).
        /// </summary>
        public static Quadron operator *(float v, Quadron q)
        {
            return new Quadron(q.x.Min * v, q.x.Max * v, q.y.Min * v, q.y.Max * v);
        }

        public static Quadron operator *(Quadron q, float v)
        {
            return new Quadron(q.x.Min * v, q.x.Max * v, q.y.Min * v, q.y.Max * v);
        }
    }

    public class SpriteData
    {
        public readonly Color ColorOrigin;

        public readonly int Order;

        public SpriteData(Color color, int sortingOder)
        {
            this.ColorOrigin = color;
            this.Order = sortingOder;
        }
    }
}
