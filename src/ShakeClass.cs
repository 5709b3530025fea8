/*
 * Four shake classes: Normal at 0 as the default, Minor, Buzz and Huge.
 */
using UnityEngine;

public enum ShakeClass
{
    Normal,
    Minor,
    Buzz,
    Huge
}
