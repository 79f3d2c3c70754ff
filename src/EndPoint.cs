/*
 * Declares a type that adds no members to SplineEnd.
 */
using UnityEngine;

public class EndPoint : SplineEnd {
}
