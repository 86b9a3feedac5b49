/*
 * Holds assertion helpers for SGBehaviour objects and sprite renderers, the first callable as an
 * extension.
 */
using UnityEngine;
using Zenject;

namespace TorsaRen
{
    public static class SGAssert
    {

        public static void NotInProjectContext(this SGBehaviour mono)
        {
           
        }

        public static void SpriteNotNull(SpriteRenderer sprite)
        {
           
        }
        

    }
}
