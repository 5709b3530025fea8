/*
 * Two socket types, Multiple at 0 as the default and Single at 1.
 */
using System;

public enum LESocketType
{
	Multiple,
	Single
}
