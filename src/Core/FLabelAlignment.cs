/*
 * Enumerates the label alignment choices: center, left, right, or custom placement.
 */
using UnityEngine;

public enum FLabelAlignment
{
    Center,
    Left,
    Right,
    Custom
}
