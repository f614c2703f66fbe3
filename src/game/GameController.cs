/*
 * Scene-wide access point. A static lazy lookup finds the GameController component in the scene,
 * and the first successful lookup builds the event hub and battle controller that the static
 * properties hand out. Each static accessor goes through instance, so reading any of them first
 * still triggers the lookup and setup.
 */
using UnityEngine;
using events;
using battle;

namespace game
{    
    public class GameController: MonoBehaviour
    {
        private BattleController _battleController;
        private DelegatesAndEvents _delegatesAndEvents;
        
        private static GameController _gameController;

        public GameController() { }

        public static GameController instance
       {
            get
            {
                // Unity's overloaded boolean test also treats a destroyed controller as missing,
                // so a fresh scene search runs.
                if (!_gameController)
                {
                    // returns the actual instance of the class GameController (script)
                    _gameController = FindObjectOfType(typeof(GameController)) as GameController;

                    // With no controller in the scene, instance returns null, so callers need one
                    // present before using the static properties.
                    if (!_gameController)
                    {
                        Debug.Log("There needs to be an active GameController script attached to a GameObject in the scene.");
                    }
                    else
                    {
                        _gameController.init();
                    }
                }

                return _gameController;
            }
        }

        public static BattleController BattleController
        {
            get
            {
                if (instance._battleController == null)
                {
                    Debug.Log("BattleController inside of GameController is null, this should not happen ");
                }
                return instance._battleController;
            }
        }

        public static DelegatesAndEvents DelegatesAndEvents
        {
            get
            {
                if (instance._delegatesAndEvents == null)
                {
                    Debug.Log("DelegatesAndEvents inside of GameController is null, this should not happen ");
                }
                return instance._delegatesAndEvents;
            }
        }

        private void init()
        {
            // Each object is created only when absent, so a repeated init keeps the existing ones.
            if (_delegatesAndEvents == null) { _delegatesAndEvents = new DelegatesAndEvents();  }

            if (_battleController == null)
            {
                _battleController = new BattleController();
                _battleController.construct();
            }
           
            
        }        

        void Start()
        {
            // Going through instance rather than this makes sure init has run on the cached
            // controller before SceneCreated.
            instance.SceneCreated();
        }

        public void TestCall()
        {
            Debug.Log("called test call");
        }

        private void SceneCreated()
        {

        }
    }
}
