/*
 * Exercises CodeTimer and Logger from two threads. Start times itself and a nested section around
 * launching a worker thread, which logs and times 500 loops of a 5 ms sleep.
 */
using System.Threading;
using UnityEngine;
using Debug = UnityEngine.Debug;

public class PerfTest : MonoBehaviour
{
    private Thread thread;

    private void Start()
    {
        CodeTimer.Start( "Timer" ); // The timer is created here if it doesn't exist


        CodeTimer.Start( "Nested Timer2" );

        thread = new Thread( Run );
        thread.Start();

        // Nested Timer2 therefore covers thread creation plus a sleep of at least about 1 ms.
        Thread.Sleep( 1 );
        CodeTimer.Stop( "Nested Timer2" );

        Logger.Log( "After start call" );

        CodeTimer.Stop( "Timer" );
    }

    private void Run()
    {
        Logger.Log( "Start thread" );
        CodeTimer.Start( "Thread Total" );
        for ( var i = 0; i < 500; i++ )
        {
            Logger.Log( "Stuff inside loop" );

            CodeTimer.Start( "Thread loop" );
            Thread.Sleep( 5 );
            CodeTimer.Stop( "Thread loop" );
        }

        CodeTimer.Stop( "Thread Total" );
        Logger.Log( "End thread" );
    }
}
