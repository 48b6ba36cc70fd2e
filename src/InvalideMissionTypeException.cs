/*
 * Exception type with the three usual constructors, each passing its arguments straight to the
 * Exception base class.
 */
using UnityEngine;
using System;

public class InvalideMissionTypeException : Exception
{
    public InvalideMissionTypeException() : base() { }
    public InvalideMissionTypeException(string message) : base(message) { }
    public InvalideMissionTypeException(string message, Exception inner): base(message, inner) { }
}
