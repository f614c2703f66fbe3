using UnityEngine;
using UnityEngine.UI;
/*
this class shouldn't have to do any hacks with canvases etc, because its not for ui

use like this:
        tw = new Tween();
        tw.TweenTo(gameObject, Tween.TWEEN_Y, transform.position.y, targetYPos, timerTweenDur);
*/
namespace util {
    /// <summary>
    /// A timed animation of one property. The owner must call Update every frame, because nothing
    /// drives it otherwise.
    /// </summary>
    public class Tween {
        //constants
        public const int TWEEN_X = 0; //tween on the x
        public const int TWEEN_Y = 1; //tween on the y
        public const int TWEEN_Z = 2; //tween on the z
        public const int TWEEN_W = 3; //tween on the width
        public const int TWEEN_H = 4; //tween on the height
        //private members
        private GameObject _gObj;
        private float _from; //the current animation point to tween back earlier
        private float _to; //animation position to tween to forward
        private float _duration; //duration in seconds
        private float _numValueDiff; //difference in the property values eg. 100 - 75 = 25
        private float _timeStarted;
        private float _timeEnd;
        private bool _inTransition;
        private bool _completed; //when the animation is done the tween keeps its last value, so it is unnecessary to call tick() after its completion
        private int _tweenProperty = -1;
        
        public Tween(){}
        
        public bool completed{
            get{return _completed;}
        }
        
        /// <summary>
        /// Only freezes the object at its last set value. completed stays false, and a new TweenTo
        /// starts again from scratch.
        /// </summary>
        public void Stop(){
            _inTransition = false;
        }
        
        public void Pause(){
            
        }
        
        public void Resume(){
            
        }
        
        public void Update(){
            Tick();
        }
        
        public void TweenTo(GameObject gObj, int tweenProperty, float from, float to, float duration){
            _gObj = gObj;
            _from = from;
            _to = to;
            _duration = duration;
            _tweenProperty = tweenProperty;
            _numValueDiff = to - from;
            _inTransition = true;
            _completed = false;
            // Uses scaled game time, so a timeScale of 0 also holds the tween still.
            float t = Time.time;
            _timeStarted = t;
            _timeEnd = _timeStarted + _duration;
        }
        
        private void Tick(){
            if(_gObj == null){return;}
            if(!_inTransition){return;}
            if(_completed){return;}
            
            float curTime = Time.time;
            //(let time = end range - start range)
            float timeElapsed = _timeStarted - curTime;
            //(let phasePercent = time / maxduration) (progress percentage 0-1)
            float phasePercent = timeElapsed / _duration;
            //(let propValue = propTotalDiff * phasePercent)
            float valueDiff = _numValueDiff * phasePercent;
            //(let finPropValTick = initialPropertyValue - propValue) (valueDiff is the amount of change in the value) this functions great for Y position to scale etc.
            float valChange = _from - valueDiff;
            
            // Once a full duration has elapsed, the tween snaps exactly to _to and marks itself
            // completed, so later ticks do nothing.
            if((phasePercent > 1) || (phasePercent < -1)){//sanity check, if its finished, clean up
                _completed = true;
                SetTweenProperty(_tweenProperty, _to);
                return;
            }
            SetTweenProperty(_tweenProperty, valChange);
        }
        
        private void SetTweenProperty(int tweenProperty, float value){
            // Only the chosen axis is replaced, and the other two are read fresh, so other
            // movement on those axes is kept.
            Vector3 curPos = _gObj.transform.position;
            Vector3 finalPos;
            finalPos = new Vector3();
            switch(tweenProperty){
                case TWEEN_X:
                    finalPos.x = value;
                    finalPos.y = curPos.y;
                    finalPos.z = curPos.z;
                    _gObj.transform.position = finalPos;
                    break;
                case TWEEN_Y:
                    finalPos.x = curPos.x;
                    finalPos.y = value;
                    finalPos.z = curPos.z;
                    _gObj.transform.position = finalPos;
                    break;
                case TWEEN_Z:
                    finalPos.x = curPos.x;
                    finalPos.y = curPos.y;
                    finalPos.z = value;
                    _gObj.transform.position = finalPos;
                    break;
                case TWEEN_W:
                    //we assume that the first image component of the game object is what we want here
                    Image img = _gObj.GetComponentInChildren<Image>();
                    RectTransform trans = img.GetComponent<RectTransform>();
                    Vector3 delta = trans.sizeDelta;
                    delta.x = value;
                    trans.sizeDelta = delta;
                    break;
                case TWEEN_H:
                    //we assume that the first image component of the game object is what we want here
                    img = _gObj.GetComponentInChildren<Image>();
                    trans = img.GetComponent<RectTransform>();
                    delta = trans.sizeDelta;
                    delta.y = value;
                    trans.sizeDelta = delta;
                    break;
                default:
                    Debug.Log("no match found for tweenProperty: " + tweenProperty);
                    break;
            }
        }
    }
}
