/*
 * Holds only an Inspector-set colour number for a button.
 */
using UnityEngine;

public class ColorButtons : MonoBehaviour
{
    public int myColorNumber;
}
