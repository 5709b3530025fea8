/*
 * Delegate type that takes a single KeyCode and returns nothing.
 */
using Rewired;
using UnityEngine;

public delegate void BindingInvalidKey(KeyCode key);
