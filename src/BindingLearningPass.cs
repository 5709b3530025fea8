/*
 * Delegate type that takes a learning pass descriptor and an input entry and returns a bool.
 */
using Rewired;
using UnityEngine;

public delegate bool BindingLearningPass(LearningPassDescriptor pass, InputEntry binding);
