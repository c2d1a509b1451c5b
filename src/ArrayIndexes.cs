/*
 * Serializable wrapper around an integer index array, so Unity can store it as a field.
 */
using System;
using UnityEngine;

[System.Serializable]
public class ArrayIndexes
{
    public int[] indexes;
}
