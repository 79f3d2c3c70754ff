/*
 * Orders Transforms alphabetically by name for non-generic sorts; both arguments must be
 * Transforms or the cast throws.
 */
using System;
using UnityEngine;
using System.Collections;

public class GameObjectNameComparer : IComparer {
	int IComparer.Compare(  System.Object a, System.Object b ) {
		return ((Transform)a).name.CompareTo(((Transform)b).name );
	}
}
