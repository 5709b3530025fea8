/*
 * Keeps two independently scalable clocks, one for gameplay and one for the interface, both static
 * so any code can read them. The EvilTimer component feeds them Unity's frame and fixed-step
 * deltas, so they advance only while an instance is active, and with two instances they advance
 * twice per frame.
 */
using UnityEngine;

public class EvilTimer : MonoBehaviour {

    public static EVInternalTimers gameplayTimer = new EVInternalTimers();
    public static EVInternalTimers interfaceTimer = new EVInternalTimers();

    public EvilTimer(){

    }

    void Update(){
        gameplayTimer.updateDelta( Time.deltaTime, Time.smoothDeltaTime );
        interfaceTimer.updateDelta( Time.deltaTime, Time.smoothDeltaTime );
    }

    void FixedUpdate(){
        gameplayTimer.updateFixed( Time.fixedDeltaTime );
        interfaceTimer.updateFixed( Time.fixedDeltaTime );
    }

    public class EVInternalTimers{
        //SCALE
        private float _scale;

        //TIMERS
        private float _time;
        private float _deltaTime;
        private float _smoothDeltaTime;
        private float _fixedDeltaTime;

        public EVInternalTimers(){
            //SCALE
            _scale = 1.0f;

            //TIMERS
            _time = 0.0f;
            _deltaTime = 0.0f;
            _smoothDeltaTime = 0.0f;
            _fixedDeltaTime = 0.0f;
        }

        //SCALE
        public float scale{
            get{
                return _scale;
            }
        }

        //TIMERS
        public float time{
            get{
                return _time;
            }
        }

        public float deltaTime{
            get{
                return _deltaTime;
            }
        }

        public float smoothDeltaTime{
            get{
                return _smoothDeltaTime;
            }
        }

        public float fixedDeltaTime{
            get{
                return _fixedDeltaTime;
            }
        }

        /// <summary>
        /// With a 0.02 s frame and scale 0.5, deltaTime becomes 0.01 and time grows by 0.01; scale
        /// 0 freezes time.
        /// </summary>
        public void updateDelta( float newDelta, float newSmoothDelta ){
            //TIMERS
            _deltaTime = newDelta * _scale;
            _smoothDeltaTime = newSmoothDelta * _scale;
            _time += _deltaTime;
        }

        /// <summary>
        /// The fixed step is scaled too but, unlike deltaTime, is never added to time.
        /// </summary>
        public void updateFixed( float newFixedDelta ){
            //TIMERS
            _fixedDeltaTime = newFixedDelta * _scale;
        }

        /// <summary>
        /// A new scale takes effect at the next update call; values already computed keep the old
        /// scale.
        /// </summary>
        public void setScale( float newScale ){
            //GENERAL
            _scale = newScale;
        }
    }
}
