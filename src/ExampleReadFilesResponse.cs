using UnityEngine;

using Sony.PS4.SaveData.FileOps;
using Sony.PS4.SaveData.Mounting;

/// <summary>
/// A response class that gets passed into the ExampleReadFilesRequest class returned from a file operation request.
/// The client can subclass this type to create a new response class specific to their use.
/// This is called MyXXXCustomResponse to avoid clashes with the basic SDK example response type.
/// </summary>
public class
	ExampleReadFilesResponse : FileOperationResponse
{
    /// <summary>
    /// Plain strings and a byte array keep the response passable between threads.
    /// </summary>
    public
    string
    	myTestData;

    public
    string
        myOtherTestData;

    public
    byte[]
		largeData;
}
