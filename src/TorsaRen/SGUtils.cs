/*
 * Static helpers: listing and picking enum values, random choice among actions, reflection lookups
 * by name, and checks for exact generic List and Dictionary types. They also keep or wrap a
 * transform within the main camera's view and reorder sprite sorting. Each helper stands alone.
 * The screen helpers read the view bounds from SGExtCameraOrtho on Camera.main each time they are
 * called.
 */
using System.Collections.Generic;
using System.Reflection;
using System;
using UnityEngine;

namespace TorsaRen {
    public static class SGUtils
    {
        /// <summary>
        /// Values come back sorted by their underlying numbers.
        /// </summary>
        public static T[] EnumToArray<T> ()
        {
            return (T[]) Enum.GetValues (typeof (T));
        }

        /// <summary>
        /// Splits 0 to 100 into equal slices, one per action, and runs the action whose slice holds
        /// the roll. For example, four actions give slices of 25; a roll of 60 fails at index 3
        /// (75) and runs index 2 (50). At least one action is required, since actions[0] is indexed
        /// if the loop finds nothing.
        /// </summary>
        public static void RandomAction (params Action[] actions)
        {
            float ratio = 100f / actions.Length;
            float rand = Maths.Rand * 100;

            for (int i = actions.Length - 1; i >= 0; i--)
                if (rand >= ratio * i)
                {
                    actions [i] ();
                    return;
                }

            // This line is reached only when the roll is below zero, because index 0 accepts any
            // roll of 0 or more.
            actions [0] ();
        }

        /// <summary>
        /// The index follows the same sorted order as EnumToArray; an index outside that range
        /// throws IndexOutOfRangeException.
        /// </summary>
        public static T GetEnumAt<T> (int index)
        {
            return (T)Enum.GetValues (typeof (T)).GetValue (index);
        }

        /// <summary>
        /// Looks up a public method by name and invokes it with no arguments, returning its result,
        /// or null for a void method.
        /// </summary>
        public static object CallMethodNamed (this object src, string methodName)
        {
            MethodInfo meth = src.GetType ().GetMethod (methodName);
            if (meth == null)
                Debug.LogError ("No methods " + methodName + " was found on " + src);

            return meth.Invoke (src, null);
        }

        public static PropertyInfo GetProp (object src, string propName)
        {
            return src.GetType ().GetProperty (propName);
        }

        /// <summary>
        /// Reads a public property by name through reflection, logging an error when no property
        /// matches the name.
        /// </summary>
        public static object GetPropValue (object src, string propName)
        {
            PropertyInfo prop = GetProp (src, propName);
            if (prop == null)
                Debug.LogError ("No property " + propName + " was found on " + src);

            return src.GetType ().GetProperty (propName).GetValue (src, null);
        }

        /// <summary>
        /// True only for a closed Dictionary&lt;,&gt; itself; subclasses and interfaces such as
        /// IDictionary&lt;,&gt; give false.
        /// </summary>
        public static bool IsDictionary<T> ()
        {
            Type type = typeof (T);
            return type.IsGenericType && type.GetGenericTypeDefinition () == typeof (Dictionary<,>);
        }

        /// <summary>
        /// Uses the same exact match for List&lt;&gt;; arrays and IList&lt;T&gt; give false.
        /// </summary>
        public static bool IsList<T> ()
        {
            Type type = typeof (T);
            return type.IsGenericType && type.GetGenericTypeDefinition () == typeof (List<>);
        }

        /// <summary>
        /// Clamps the transform to the camera view widened by the margins. A positive margin lets
        /// it go that far past an edge, and a negative one keeps it inside.
        /// </summary>
        public static void PreventOutOfScreen (Transform t, float marginX, float marginY)
        {
            //Prevent out of screen X
            if (t.position.x > SGExtCameraOrtho.Right (Camera.main) + marginX)
                t.SetX (SGExtCameraOrtho.Right (Camera.main) + marginX);
            else if (t.position.x < SGExtCameraOrtho.Left (Camera.main) - marginX)
                t.SetX (SGExtCameraOrtho.Left (Camera.main) - marginX);

            //Prevent out of screen Y
            if (t.position.y > SGExtCameraOrtho.Top (Camera.main) + marginY)
                t.SetY (SGExtCameraOrtho.Top (Camera.main) + marginY);
            else if (t.position.y < SGExtCameraOrtho.Bottom (Camera.main) - marginY)
                t.SetY (SGExtCameraOrtho.Bottom (Camera.main) - marginY);
        }

        /// <summary>
        /// Moves the transform to the opposite side once it passes an edge plus margin. For
        /// example, with the right edge at 10 and margin 1, x 11.5 moves to the left edge minus 1.
        /// </summary>
        public static void LoopInScreen (Transform t, float marginX, float marginY)
        {
            //Loop in screen X
            if (t.position.x > SGExtCameraOrtho.Right (Camera.main) + marginX)
                t.SetX (SGExtCameraOrtho.Left (Camera.main) - marginX);
            else if (t.position.x < SGExtCameraOrtho.Left (Camera.main) - marginX)
                t.SetX (SGExtCameraOrtho.Right (Camera.main) + marginX);

            //Loop in screen Y
            if (t.position.y > SGExtCameraOrtho.Top (Camera.main) + marginY)
                t.SetY (SGExtCameraOrtho.Bottom (Camera.main) - marginY);
            else if (t.position.y < SGExtCameraOrtho.Bottom (Camera.main) - marginY)
                t.SetY (SGExtCameraOrtho.Top (Camera.main) + marginY);
        }

        /// <summary>
        /// Moves every sprite in the container back one sorting step, never below 0, and puts
        /// pSprite in front of them. For example, children at 3, 2 and 0 become 2, 1 and 0; two
        /// were lowered, so pSprite gets 3.
        /// </summary>
        public static void PutOnTop (SpriteRenderer pSprite, GameObject pContainer)
        {
            SpriteRenderer child;
            int maxInFront = 0;

            foreach (Transform group in pContainer.transform)
            {
                // Only the first SpriteRenderer found under each direct child is adjusted.
                child = group.GetComponentInChildren<SpriteRenderer> ();

                if (child == null)
                    Debug.LogError ("Service::PutOnTop => All child in the container should have a SpriteRenderer Component");

                if (child.sortingOrder > 0)
                {
                    child.sortingOrder--;
                    maxInFront++;
                }
            }

            pSprite.sortingOrder = maxInFront + 1;
        }

        /// <summary>
        /// Picks uniformly among the enum's values.
        /// </summary>
        public static T RandInEnum<T> ()
        {
            Array values = Enum.GetValues (typeof (T));
            return (T)values.GetValue (new System.Random ().Next (values.Length));
        }
        
    }
}
