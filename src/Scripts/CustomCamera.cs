/*
 * Empty camera component that adds no behaviour of its own.
 */
using UnityEngine;

public class CustomCamera : MonoBehaviour {
}
