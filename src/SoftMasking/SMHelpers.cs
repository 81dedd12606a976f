/*
 * Small soft-masking helpers: preset channel colors, a struct whose Dispose empties a list (for
 * use in a using block), and a marker attribute for methods.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SoftMasking {
    public static class MaskChannel
    {
        public static Color alpha = new Color( 0,0,0,1 );
        public static Color red   = new Color( 1,0,0,0 );
        public static Color green = new Color( 0,1,0,0 );
        public static Color blue  = new Color( 0,0,1,0 );
        /// <summary>
        /// Each RGB part is 1/3, so gray is (1/3, 1/3, 1/3, 0): its colour parts sum to 1 and alpha
        /// is 0.
        /// </summary>
        public static Color gray  = new Color( 1,1,1,0 ) / 3;
    }

    struct ClearListAtExit<T> : IDisposable {
        List<T> _list;
        public ClearListAtExit( List<T> list ) { _list = list; }
        /// <summary>
        /// Clears the list passed to the constructor.
        /// </summary>
        public void Dispose() { _list.Clear(); }
    }

    /// <summary>
    /// Attribute should help to find methods for attaching <see cref="IMaterialReplacer"/>.
    /// </summary>
    [AttributeUsage(AttributeTargets.Method)]
    public class GlobalMaterialReplacerAttribute : Attribute
    {
        public GlobalMaterialReplacerAttribute() {}
    }
}
