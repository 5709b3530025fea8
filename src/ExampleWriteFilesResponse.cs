using System;

using UnityEngine;

using Sony.PS4.SaveData.FileOps;
using Sony.PS4.SaveData.Mounting;

/// <summary>
/// A response class that gets passed into the ExampleWriteFilesRequest class returned from a file operation request.
/// The client can subclass this type to create a new response class specific to their use.
/// This is called MyXXXCustomResponse to avoid clashes with the basic SDK example response type.
/// </summary>
public class ExampleWriteFilesResponse : FileOperationResponse
{
    /// <summary>
    /// Only plain fields are used here, so the response can be handed back from the file-operation
    /// thread.
    /// </summary>
    public
    DateTime
    	lastWriteTime;

    public
    long
        totalFileSizeWritten;
}
