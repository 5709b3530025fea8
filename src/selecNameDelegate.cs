/*
 * Delegate type that receives a name and an untyped parameter object.
 */
using UnityEngine;

public delegate void selecNameDelegate(string name, object param);
